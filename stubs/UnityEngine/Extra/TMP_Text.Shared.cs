// Stand-in for TextMesh Pro's links: the text's <link="id">…</link> spans, laid out as preferredWidth has it (half an em a character, lines 1.2 em high from the rect's top left).
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public abstract partial class TMP_Text
	{
		public TMP_TextInfo textInfo => new TMP_TextInfo(text);
	}

	public class TMP_TextInfo
	{
		public TMP_LinkInfo[] linkInfo;

		// Line, column and link (-1 for none) of each visible character.
		internal readonly List<(int line, int column, int link)> characters = new List<(int line, int column, int link)>();

		internal TMP_TextInfo(string text)
		{
			List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
			int line = 0, column = 0, link = -1;
			for (int i = 0; i < text.Length; i++)
			{
				int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
				if (close > i)
				{
					string tag = text.Substring(i + 1, close - i - 1);
					if (tag.StartsWith("link="))
					{
						links.Add(new TMP_LinkInfo(tag.Substring(5).Trim('"', '\'')));
						link = links.Count - 1;
					}
					else if (tag == "/link")
						link = -1;
					i = close;
				}
				else if (text[i] == '\n')
				{
					line++;
					column = 0;
				}
				else
					characters.Add((line, column++, link));
			}
			linkInfo = links.ToArray();
		}
	}

	public struct TMP_LinkInfo
	{
		readonly string id;

		internal TMP_LinkInfo(string id)
		{
			this.id = id;
		}

		public string GetLinkID() => id;
	}

	public static class TMP_TextUtilities
	{
		// Index in textInfo.linkInfo of the link under the position, or -1.
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			Vector3[] corners = new Vector3[4];
			text.rectTransform.GetWorldCorners(corners);
			float em = text.fontSize * text.transform.lossyScale.x;
			int column = Mathf.FloorToInt((position.x - corners[1].x) / (em * 0.5f));
			int line = Mathf.FloorToInt((corners[1].y - position.y) / (em * 1.2f));
			foreach ((int line, int column, int link) character in text.textInfo.characters)
				if (character.line == line && character.column == column)
					return character.link;
			return -1;
		}
	}
}
