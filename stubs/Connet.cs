// A small working stand-in for the Connet knowledge network, which cannot be had here.
// It holds only what the categorizer and its tagger call: knowledge nodes in trees, a domain
// with its tree roots, and the server's current domain.
using System.Collections;

namespace Connet
{
	/// <summary>
	/// a concept of a knowledge tree, with its sub-concepts (Children) and member terms (Member)
	/// </summary>
	public class KnowNode
	{
		private string		m_Name;
		private KnowNode	m_Parent;
		private ArrayList	m_arrChildren = new ArrayList();
		private ArrayList	m_arrMember = new ArrayList();

		public KnowNode(string name)
		{
			m_Name = name;
		}
		public string Name
		{
			get { return m_Name; }
		}
		public KnowNode Parent
		{
			get { return m_Parent; }
		}
		public ArrayList Children
		{
			get { return m_arrChildren; }
		}
		public ArrayList Member
		{
			get { return m_arrMember; }
		}
		/// <summary>
		/// hang a sub-concept under this node
		/// </summary>
		/// <returns>the node added</returns>
		public KnowNode AddChild(KnowNode kn)
		{
			kn.m_Parent = this;
			m_arrChildren.Add(kn);
			return kn;
		}
		/// <summary>
		/// hang a member term under this node
		/// </summary>
		/// <returns>the node added</returns>
		public KnowNode AddMember(KnowNode kn)
		{
			kn.m_Parent = this;
			m_arrMember.Add(kn);
			return kn;
		}
	}

	/// <summary>
	/// a knowledge domain: the roots of its knowledge trees
	/// </summary>
	public class Domain
	{
		private ArrayList	m_arrKnowTreeList = new ArrayList();

		public Domain()
		{
		}
		public ArrayList KnowTreeList
		{
			get { return m_arrKnowTreeList; }
		}
	}

	/// <summary>
	/// the one server object, holding the current domain that its caller sets
	/// </summary>
	public class Server
	{
		private static Server	m_CurServer = new Server();
		private Domain			m_CurDomain;

		public static Server CurServer
		{
			get { return m_CurServer; }
		}
		public Domain CurDomain
		{
			get { return m_CurDomain; }
			set { m_CurDomain = value; }
		}
	}
}
