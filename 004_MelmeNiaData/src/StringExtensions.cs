namespace MelmeNia.Data
{
    public static class StringExtensions
    {
        /// <summary>
        /// Removes the '&amp;' mnemonic markers of a menu or dialog caption ("&amp;&amp;" stays as one
        /// '&amp;'). Null stays null.
        /// </summary>
        public static string Amp( this string i_sCaption )
        {
            if( i_sCaption == null )
                return null;

            return i_sCaption.Replace( "&&", "\u0001" ).Replace( "&", string.Empty ).Replace( '\u0001', '&' );
        }

        /// <summary>
        /// Appends ':' to a label or message text unless it already ends with one. Null stays null.
        /// </summary>
        public static string AddColon( this string i_sText )
        {
            if( i_sText == null || i_sText.EndsWith( ":" ) )
                return i_sText;

            return i_sText + ":";
        }
    }
}
