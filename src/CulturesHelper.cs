using System.Globalization;

namespace jReminder
{
    public static class CulturesHelper
    {
        /// <summary>
        /// Sets the language that jReminder.Properties.Resources answers in.
        /// </summary>
        public static void ChangeCulture(CultureInfo culture)
        {
            Properties.Resources.Culture = culture;
        }
    }
}
