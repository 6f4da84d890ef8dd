// Stands in for the system-font plug-in's UISysInput (an NGUI UIInput-style text field): text is
// shown in its label; typed characters arrive as UICamera's OnInput message ('\b' deletes, Enter
// submits to onSubmit), pass maxChars and any UISysInputValidator, and send OnInputChanged.
using UnityEngine;

public class UISysInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public delegate void OnSubmit(string inputString);

	public UISysLabel label;
	public int maxChars;
	public string caratChar = "|";
	public KeyboardType type = KeyboardType.Default;
	public OnSubmit onSubmit;

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}

	void OnInput(string input)
	{
		if (!enabled || string.IsNullOrEmpty(input)) return;
		foreach (char typed in input)
		{
			if (typed == '\b')
			{
				if (mText.Length > 0) text = mText.Substring(0, mText.Length - 1);
			}
			else if (typed == '\n' || typed == '\r')
			{
				if (onSubmit != null) onSubmit(mText);
			}
			else if (maxChars <= 0 || mText.Length < maxChars)
			{
				char c = typed;
				foreach (UISysInputValidator v in GetComponents<UISysInputValidator>())
					if (c != 0 && v.enabled) c = v.Validate(mText, c);
				if (c != 0) text = mText + c;
			}
		}
		SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
	}
}
