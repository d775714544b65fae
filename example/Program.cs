using System;
using System.Collections;
using System.Globalization;
using System.IO;

using Connet;
using CYREZO.SemCategorization;

namespace CYREZO.SemCategorization.Example
{
	/// <summary>
	/// categorizes the text of the file named on the command line, or of standard input, in a small
	/// domain, and prints one line a result: the node's name, a tab, its weight
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			Server.CurServer.CurDomain	= MakeDomain();

			TextReader reader	= args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			foreach(CItemOut item in new Categorization(reader).Results())
				Console.WriteLine(item.kn.Name + "\t" + item.fWeight.ToString(CultureInfo.InvariantCulture));
		}
		/// <summary>
		/// sport {football {goal, striker}, tennis {racket, serve}} and economy {market, inflation, bank}
		/// </summary>
		public static Domain MakeDomain()
		{
			Domain dm			= new Domain();
			KnowNode sport		= new KnowNode("sport");
			KnowNode football	= sport.AddChild(new KnowNode("football"));
			football.AddMember(new KnowNode("goal"));
			football.AddMember(new KnowNode("striker"));
			KnowNode tennis		= sport.AddChild(new KnowNode("tennis"));
			tennis.AddMember(new KnowNode("racket"));
			tennis.AddMember(new KnowNode("serve"));
			KnowNode economy	= new KnowNode("economy");
			economy.AddMember(new KnowNode("market"));
			economy.AddMember(new KnowNode("inflation"));
			economy.AddMember(new KnowNode("bank"));
			dm.KnowTreeList.Add(sport);
			dm.KnowTreeList.Add(economy);
			return dm;
		}
	}
}
