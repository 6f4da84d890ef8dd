// Stands in for the system-font plug-in's UISysInputValidator (like NGUI's UIInputValidator):
// restricts what can be typed into the UISysInput on the same object.
using UnityEngine;

public class UISysInputValidator : MonoBehaviour
{
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public Validation logic = Validation.Alphanumeric;

	// Returns the character to append to text, or 0 to drop it.
	internal char Validate(string text, char ch)
	{
		bool digit = ch >= '0' && ch <= '9';
		bool letter = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
		switch (logic)
		{
			case Validation.Integer:
				return (digit || (ch == '-' && text.Length == 0)) ? ch : (char)0;
			case Validation.Float:
				return (digit || (ch == '-' && text.Length == 0) || (ch == '.' && !text.Contains("."))) ? ch : (char)0;
			case Validation.Alphanumeric:
				return (digit || letter) ? ch : (char)0;
			case Validation.Username:
				return (digit || letter) ? char.ToLowerInvariant(ch) : (char)0;
			case Validation.Name:
				bool wordStart = text.Length == 0 || text[text.Length - 1] == ' ';
				if (letter) return wordStart ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
				return (ch == ' ' && !wordStart) ? ch : (char)0;
		}
		return ch;
	}
}
