/*
 * Two PropertyAttribute types that only store the strings passed to their constructors, so
 * Inspector drawing code can read them from a field.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// header attribute.
    /// </summary>
    public class BHeaderAttribute : PropertyAttribute
    {
        public string headerText;
        public string text; //tooltip

        /// <summary>
        /// With this form text stays null; the two-argument form sets both strings.
        /// </summary>
        public BHeaderAttribute(string header)
        {
            headerText = header;
        }

        public BHeaderAttribute(string header, string text)
        {
            this.headerText = header;
            this.text = text;
        }
    }

    /// <summary>
    /// Meseum attribute
    /// </summary>
    public class MHeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// Holds a single string, set once by the constructor.
        /// </summary>
        public string text;

        public MHeaderAttribute(string text)
        {
            this.text = text;
        }
    }
}
