using UnityEngine;

namespace NormeRio.Localization.Serialization
{
    public enum LocalePropertyDrawMode
    {
        TextField,
        Dropdown
    }

    /// <summary>
    /// Marks a string field that holds a locale code, for the inspector to draw as a locale picker.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class LocalePropertyAttribute : PropertyAttribute
    {
        public readonly bool allowEmpty;
        public readonly LocalePropertyDrawMode drawMode;

        public LocalePropertyAttribute(bool allowEmpty, LocalePropertyDrawMode drawMode)
        {
            this.allowEmpty = allowEmpty;
            this.drawMode = drawMode;
        }
    }
}
