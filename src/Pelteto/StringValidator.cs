namespace Pelteto
{
    static public class StringValidator
    {
        /// <summary>
        /// UIInput validator for nicknames: letters (Hangul included) and digits pass, anything
        /// else (spaces, symbols) is dropped by returning 0.
        /// </summary>
        static public char nicknameValidate(string text, int charIndex, char addedChar)
        {
            if (char.IsLetterOrDigit(addedChar))
            {
                return addedChar;
            }
            return (char)0;
        }
    }
}
