/*
 * Restricts typing in the UIInput on the same object to ASCII letters, digits and the characters @
 * . _ -, installing the per-character validator in Start.
 */
using UnityEngine;

public class EmailSymbolInputValidator : MonoBehaviour {
    void Start () {
        GetComponent<UIInput>().onValidate = ValidateEmailSymbol;
    }

    char ValidateEmailSymbol (string text, int charIndex, char addedChar)
    {
        if (addedChar >= 'a' && addedChar <= 'z')
            return addedChar;
        
        if (addedChar >= 'A' && addedChar <= 'Z')
            return addedChar;

        if (addedChar >= '0' && addedChar <= '9')
            return addedChar;
        
        if ((addedChar == '@') || (addedChar == '.') || (addedChar == '_') || (addedChar == '-'))
            return addedChar;

        // Any other character gets a zero result, which makes UIInput drop it.
        return '\0';
    }}
