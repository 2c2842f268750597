/*
 * Holds a description string together with the local DateTime.Now captured when the instance is
 * constructed.
 */
using System;

#pragma warning disable 1591

namespace merged
{
    public sealed class DeploymentLayout
    {
        public DateTime activeQuery;

        public string csk;

        public DeploymentLayout(string description)
        {
            this.activeQuery = DateTime.Now;
            this.csk = description;
        }
    }
}
