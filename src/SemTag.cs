using System;
using System.Collections;
using System.Globalization;
using System.IO;

using Connet;

namespace CYREZO.SemTag
{
	/// <summary>
	/// a token of the text: a word with the knowledge nodes it names, or a punctuation mark
	/// </summary>
	public class Token
	{
		public bool			Ispunctuation;
		public ArrayList	NodeSerial = new ArrayList();

		public Token()
		{
		}
	}

	/// <summary>
	/// splits a text into tokens and tags each word with the domain's nodes of that name
	/// </summary>
	public class TokenStream
	{
		private Hashtable	m_htNodes = new Hashtable();
		private string		m_strText;
		private int			m_nPos;

		/// <summary>
		/// build a token stream over the text, naming the nodes of the domain's knowledge trees
		/// </summary>
		/// <param name="dm">domain</param>
		/// <param name="reader">text stream</param>
		public TokenStream(Domain dm, TextReader reader)
		{
			foreach(KnowNode root in dm.KnowTreeList)
				AddNode(root);
			m_strText	= reader.ReadToEnd();
		}
		/// <summary>
		/// get the next token, null at the end of the text
		/// </summary>
		public Token Next()
		{
			while(m_nPos < m_strText.Length && Char.IsWhiteSpace(m_strText[m_nPos]))
				m_nPos++;
			if(m_nPos == m_strText.Length)
				return null;

			Token token	= new Token();
			if(!Char.IsLetterOrDigit(m_strText[m_nPos]))
			{
				token.Ispunctuation	= true;
				m_nPos++;
				return token;
			}

			int start	= m_nPos;
			while(m_nPos < m_strText.Length && Char.IsLetterOrDigit(m_strText[m_nPos]))
				m_nPos++;
			ArrayList nodes	= (ArrayList)m_htNodes[Key(m_strText.Substring(start, m_nPos - start))];
			if(nodes != null)
				token.NodeSerial.AddRange(nodes);
			return token;
		}

		// Private

		/// <summary>
		/// index a node and every node under it, through its sons and members, by name
		/// </summary>
		private void AddNode(KnowNode kn)
		{
			string key	= Key(kn.Name);
			if(m_htNodes[key] == null)
				m_htNodes[key]	= new ArrayList();
			((ArrayList)m_htNodes[key]).Add(kn);

			foreach(KnowNode son in kn.Children)
				AddNode(son);
			foreach(KnowNode mem in kn.Member)
				AddNode(mem);
		}
		/// <summary>
		/// the name as it is matched, case ignored
		/// </summary>
		private static string Key(string name)
		{
			return name.ToLower(CultureInfo.InvariantCulture);
		}
	}
}
