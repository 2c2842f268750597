namespace merged
{
    /// <summary>
    /// Asks for a password reset for the account of this e-mail; true when the request was sent.
    /// </summary>
    public delegate bool LineType(string email);
}
