/*
 * Formats typed digits into a (123) 456-7890 pattern as a TextMeshPro input validator. Validate
 * refuses any non-digit by returning char 0; for a digit it appends it along with the bracket,
 * space or dash due at the current text length, and moves the caret past what it added.
 */
using UnityEngine;
using TMPro;
using Keplerth;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;

            // pos is reassigned on every pass, so only the case equal to the text length decides
            // both the text change and the final caret; for text "(12" and '3', case 3 appends "3)
            // ", giving "(123) " with pos 6.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length) text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length) text = text + ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length) text = text + ch;
                        pos = 3;
                        break;
                    case 3:
                        if (i == length) text = text + ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (i == length) text = text + ") " + ch;
                        pos = 7;
                        break;
                    // Length 5, as in "(123)", lacks the space, so it is added before the digit;
                    // case 9 does the same for the dash.
                    case 5:
                        if (i == length) text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length) text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length) text = text + ch;
                        pos = 8;
                        break;
                    case 8:
                        if (i == length) text = text + ch + '-';
                        pos = 10;
                        break;
                    case 9:
                        if (i == length) text = text + '-' + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length) text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length) text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length) text = text + ch;
                        pos = 13;
                        break;
                    // Once the text is 14 or more characters long no case matches its length, so
                    // the text is left unchanged and pos ends at 14 from this case.
                    case 13:
                        if (i == length) text = text + ch;
                        pos = 14;
                        break;
                }
            }
            return ch;
        }
    }
}
