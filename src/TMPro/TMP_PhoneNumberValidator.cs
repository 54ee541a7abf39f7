/*
 * Restricts phone-number input to digits and builds the "(ddd) ddd-dddd" mask as they are typed.
 * Validate rejects anything but '0'–'9' by returning '\0'. Otherwise it walks the cases from 0 up
 * to the current text length. Only the case equal to the length appends the digit, along with any
 * separator due at that point. Every case it passes sets pos, so pos ends at the caret position
 * for that length.
 */
using System;

namespace TMPro
{
    
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            UnityEngine.Debug.Log("Trying to validate...");
            // Any non-digit is refused by returning '\0', before text or pos is touched.
            if (ch < '0' || ch > '9')
                return '\0';

            int length = text.Length;

            // The digit is always appended at the end of text, whatever pos held on entry. For
            // text "(12" (length 3) and ch '3', i runs 0..3, case 3 appends "3) " to give "(123)
            // ", and pos ends at 6.
            for (int i = 0; i <= length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length) text = "(" + ch;
                        pos = 2;
                        continue;
                    case 1:
                        if (i == length) text += ch;
                        pos = 2;
                        continue;
                    case 2:
                        if (i == length) text += ch;
                        pos = 3;
                        continue;
                    case 3:
                        if (i == length) text += ch + ") ";
                        pos = 6;
                        continue;
                    // Cases 4, 5 and 9 supply a missing separator before the digit. For example,
                    // "(123" plus '4' becomes "(123) 4".
                    case 4:
                        if (i == length) text += ") " + ch;
                        pos = 7;
                        continue;
                    case 5:
                        if (i == length) text += " " + ch;
                        pos = 7;
                        continue;
                    case 6:
                        if (i == length) text += ch;
                        pos = 7;
                        continue;
                    case 7:
                        if (i == length) text += ch;
                        pos = 8;
                        continue;
                    case 8:
                        if (i == length) text += ch + "-";
                        pos = 10;
                        continue;
                    case 9:
                        if (i == length) text += "-" + ch;
                        pos = 11;
                        continue;
                    case 10:
                        if (i == length) text += ch;
                        pos = 11;
                        continue;
                    case 11:
                        if (i == length) text += ch;
                        pos = 12;
                        continue;
                    case 12:
                        if (i == length) text += ch;
                        pos = 13;
                        continue;
                    // When text is longer than 13 characters, no case matches the last index. Text
                    // is then left as it is, and pos stays at 14 from this case.
                    case 13:
                        if (i == length) text += ch;
                        pos = 14;
                        continue;
                }
            }

            return ch;
        }
    }
}
