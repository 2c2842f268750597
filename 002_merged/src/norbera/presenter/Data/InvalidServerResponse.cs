/*
 * Exception carrying a message and the inner exception that caused it.
 */
using System;

namespace norbera.presenter.Data
{
    public class InvalidServerResponse : Exception
    {
        public InvalidServerResponse(string message, Exception inner) : base(message, inner)
        {}
    }
}
