// Stand-in for TextMesh Pro's TMP_InputValidator: the base of custom input-field validators.
namespace TMPro
{
    public abstract class TMP_InputValidator : UnityEngine.Object
    {
        /// <summary>Returns the character to insert (or '\0' to reject it); may edit text and the caret position.</summary>
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
