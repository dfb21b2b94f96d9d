// Stand-in for Unity UI: Text. Nothing is drawn; it holds its string and font settings, and guesses its preferred size.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		static readonly Regex tags = new Regex("<[^>]*>");

		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] bool m_RichText = true;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { m_BestFit = value; }
		}

		public int resizeTextMinSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; }
		}

		public int resizeTextMaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}

		string[] Lines()
		{
			string shown = m_RichText ? tags.Replace(m_Text, string.Empty) : m_Text;
			return shown.Split('\n');
		}

		/// <summary>A rough guess: half the font size for each character of the longest line.</summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines())
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * m_FontSize * 0.5f;
			}
		}

		/// <summary>A rough guess: one font size, times the line spacing, for each line.</summary>
		public virtual float preferredHeight
		{
			get { return m_Text.Length == 0 ? 0f : Lines().Length * m_FontSize * m_LineSpacing; }
		}
	}
}
