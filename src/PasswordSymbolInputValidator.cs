/*
 * Restricts typing in the UIInput on the same object to ASCII letters, digits and a fixed set of
 * punctuation. Start installs the validator, so the UIInput must already be on this object.
 */
using UnityEngine;

public class PasswordSymbolInputValidator : MonoBehaviour {

    void Start () {
        GetComponent<UIInput>().onValidate = ValidatePassword;
    }

    char ValidatePassword (string text, int charIndex, char addedChar)
    {
        if (addedChar >= 'a' && addedChar <= 'z')
            return addedChar;
        
        if (addedChar >= 'A' && addedChar <= 'Z')
            return addedChar;

        if (addedChar >= '0' && addedChar <= '9')
            return addedChar;

        // This allows using an additional set of symbols for a password
        if ((addedChar == '-') || (addedChar == '/') || (addedChar == ';') || (addedChar == ':') || (addedChar == '(') || (addedChar == ')') || (addedChar == '*') || (addedChar == '_') || (addedChar == '=') || (addedChar == '+') || (addedChar == '*') || (addedChar == '&') || (addedChar == '$') || (addedChar == '@') || (addedChar == '.') || (addedChar == ',') || (addedChar == '?') || (addedChar == '!'))
            return addedChar;

        // Every other character, including spaces and non-ASCII letters, gets a zero result and is
        // dropped by UIInput.
        return '\0';
    }}
