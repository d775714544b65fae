/*
 * Checks the categorizer against the small domain from Program.MakeDomain, with text read from
 * strings. Results builds a new categorization for each text, and WeightOf finds a node's weight
 * by name. The tests assert ranking, the top node, use of the server's current domain, how parents
 * are weighted, punctuation and case handling, and a null result when the text names no concept.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

using Connet;
using CYREZO.SemCategorization;
using CYREZO.SemCategorization.Example;

namespace CYREZO.SemCategorization.Tests
{
	public class CategorizationTests
	{
		/// <summary>
		/// A fresh domain per call keeps node objects from being shared between tests.
		/// </summary>
		private static ArrayList Results(string text)
		{
			return new Categorization(Program.MakeDomain(), new StringReader(text)).Results();
		}

		/// <summary>
		/// Throwing, rather than returning a default, makes a missing node fail the test instead of
		/// being compared as zero.
		/// </summary>
		private static float WeightOf(ArrayList results, string name)
		{
			foreach(CItemOut item in results)
				if(item.kn.Name == name)
					return item.fWeight;
			throw new Exception(name + " is not among the results");
		}

		[Fact]
		public void Results_RanksTheCandidatesHighestFirst()
		{
			// economy: its members' ConWeights (1/2 each) over its 3 members; bank, inflation: 1 of 4 tokens
			ArrayList results	= Results("INFLATION hits the bank");

			Assert.Equal(3, results.Count);
			Assert.Equal("economy", ((CItemOut)results[0]).kn.Name);
			// The last argument compares to five decimal places, which absorbs float rounding of
			// one third.
			Assert.Equal(1f / 3, ((CItemOut)results[0]).fWeight, 5);
			Assert.Equal(0.25f, WeightOf(results, "bank"), 5);
			Assert.Equal(0.25f, WeightOf(results, "inflation"), 5);
		}

		[Fact]
		public void Result_GivesTheTopNode()
		{
			Categorization cat	= new Categorization(Program.MakeDomain(), new StringReader("The striker scored a goal, and the bank watched the market. Goal!"));

			Assert.Equal("football", cat.Result().Name);
		}

		[Fact]
		public void ReaderConstructor_UsesTheServersCurrentDomain()
		{
			// This is shared static state that the reader-only constructor reads, so it must be
			// set before construction.
			Server.CurServer.CurDomain	= Program.MakeDomain();

			ArrayList results	= new Categorization(new StringReader("the bank and the market")).Results();

			Assert.Equal("economy", ((CItemOut)results[0]).kn.Name);
			Assert.Equal(1f / 3, ((CItemOut)results[0]).fWeight, 5);
		}

		[Fact]
		public void Parent_IsPulledIn_MembersAveragedOverAll_SonsOverThoseFound()
		{
			// goal: 1 of 2 tokens; football: OR(1/2, goal's 1/2 over football's 2 members) = 0.625;
			// sport: football's 0.625 over the one son found; the words' order makes no difference
			foreach(string text in new string[] {"football goal", "goal football"})
			{
				ArrayList results	= Results(text);

				Assert.Equal(3, results.Count);
				Assert.Equal(0.5f, WeightOf(results, "goal"), 5);
				Assert.Equal(0.625f, WeightOf(results, "football"), 5);
				Assert.Equal(0.625f, WeightOf(results, "sport"), 5);
			}
		}

		[Fact]
		public void Punctuation_IsNotCounted_AndCaseIsIgnored()
		{
			// Of four tokens, two are punctuation; goal's weight of 1 shows that only the two
			// words count and that both spellings match.
			ArrayList results	= Results("GOAL, goal!");

			Assert.Equal("goal", ((CItemOut)results[0]).kn.Name);
			Assert.Equal(1f, ((CItemOut)results[0]).fWeight, 5);
		}

		[Fact]
		public void Result_AfterResults_KeepsTheTextsCategories()
		{
			Categorization cat	= new Categorization(Program.MakeDomain(), new StringReader("INFLATION hits the bank"));

			Assert.Equal(3, cat.Results().Count);
			// Calling Results first must leave Result's answer unchanged.
			Assert.Equal("economy", cat.Result().Name);
		}

		[Fact]
		public void Result_IsNull_WhenTheTextNamesNoConcept()
		{
			Categorization cat	= new Categorization(Program.MakeDomain(), new StringReader("nothing here"));

			Assert.Null(cat.Result());
		}
	}
}
