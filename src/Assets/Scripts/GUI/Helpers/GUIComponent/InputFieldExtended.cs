/*
 * Input field that drops UTF-16 surrogate characters as each one is appended. Awake adds a
 * validator to onValidateInput that returns '\0' for any surrogate, and InputField does not insert
 * a character validated to '\0'.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class InputFieldExtended : InputField
    {
        protected override void Awake()
        {
            base.Awake();

            onValidateInput += (string input, int charIndex, char addedChar) =>
                {
                    return this.InputValidator(addedChar);
                };
        }

        private char InputValidator(char charToValidate)
        {
            if (char.IsSurrogate(charToValidate))
            {
                return '\0';
            }

            return charToValidate;
        }
    }
}
