namespace melvinix
{
    /// <summary>
    /// State shared across the program; the caller sets PUserName to the signed-in user.
    /// </summary>
    public static class PubClass
    {
        public static string PUserName = "";
    }
}
