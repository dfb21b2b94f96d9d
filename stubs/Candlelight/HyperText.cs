// Stand-in for Candlelight's HyperText (Candlelight.UI): a Text that holds its styles as plain data. Nothing is drawn,
// so its markup (<quad class="...">) stays in the text as written.
using UnityEngine;
using UnityEngine.UI;

namespace Candlelight.UI
{
	public class HyperText : Text
	{
		[SerializeField]
		private HyperTextStyles m_Styles;
		[SerializeField]
		private bool m_ShouldOverrideStylesFontColor;
		[SerializeField]
		private bool m_ShouldOverrideStylesFontSize;
		[SerializeField]
		private bool m_ShouldOverrideStylesFontStyle;

		public HyperTextStyles Styles
		{
			get { return m_Styles; }
			set { m_Styles = value; }
		}

		public bool ShouldOverrideStylesFontColor
		{
			get { return m_ShouldOverrideStylesFontColor; }
			set { m_ShouldOverrideStylesFontColor = value; }
		}

		public bool ShouldOverrideStylesFontSize
		{
			get { return m_ShouldOverrideStylesFontSize; }
			set { m_ShouldOverrideStylesFontSize = value; }
		}

		public bool ShouldOverrideStylesFontStyle
		{
			get { return m_ShouldOverrideStylesFontStyle; }
			set { m_ShouldOverrideStylesFontStyle = value; }
		}
	}
}
