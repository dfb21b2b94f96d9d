// Stand-in for I2 Localization (I2.Loc): the attribute that marks a field as holding a term (the editor shows a list
// of terms for it). It only marks.
using System;
using UnityEngine;

namespace I2.Loc
{
	[AttributeUsage(AttributeTargets.Field)]
	public class TermsPopup : PropertyAttribute
	{
	}
}
