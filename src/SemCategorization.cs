using System;
using System.Collections;
using System.IO;

using CYREZO.SemTag;
using Connet;

namespace CYREZO.SemCategorization
{
    /// <summary>
    /// a token after categorization
    /// </summary>
    public class CateToken
    {		
        /// <summary>
        /// These fields are never assigned, so Node is null and Score is 0 after construction.
        /// </summary>
        private KnowNode _Node;
        private float    _Score;
        public CateToken()
        {
        }
        public KnowNode Node
        {
            get 
            {
                return this._Node;
            }
        }
        public float Score
        {
            get
            {
                return this._Score;
            }
        }
    }
	
    /// <summary>
    /// a text genre categorizer based on term stastictis, concpet weight calculation and its relation.
    /// it searchs the semantic concepts in domains, concept weight calculation  and structural relation,
    /// then categorize the texts according output score.
    /// </summary>
    public class Categorization
    {
        private Domain				m_Domain;
        private TextReader			m_Reader;
        private int					nTokens;
        private int					nConcepts;
        private ArrayList			m_arrTagNodes = new ArrayList();
        private ArrayList			m_arrTagNodesTimes = new ArrayList();
        private ArrayList			m_arrCandiNodes = new ArrayList();
        private ArrayList			m_arrCandiNodeMems = new ArrayList();
        private ArrayList			m_arrCandiNodeSons = new ArrayList();
        private ArrayList			m_arrCandiNodeTimes = new ArrayList();
        private ArrayList			m_arrCandiNodeMemNum = new ArrayList();
        private ArrayList			m_arrCandiNodeSelfWeight = new ArrayList();
        private ArrayList			m_arrCandiNodeConWeight = new ArrayList();
        private ArrayList			m_arrTreeList = new ArrayList();
        private ArrayList			m_arrResults = new ArrayList();
        private bool				accomplished = false;
		
        /// <summary>
        /// build a categorization object 
        /// </summary>
        public Categorization()
        {
        }
        /// <summary>
        /// build a categorization object, using current domain and its knowlege tree list
        /// </summary>
        /// <param name="reader">text stream</param>
		 public Categorization(TextReader reader)
        {
            // Uses the server's current domain at construction time. Later domain changes are not
            // picked up.
            m_Domain			= Server.CurServer.CurDomain;
            m_arrTreeList		= m_Domain.KnowTreeList;
            m_Reader			= reader;	
        }
        /// <summary>
        /// build a categorization object
        /// </summary>
        /// <param name="dm">domain</param>
        /// <param name="reader">text stream</param>
        public Categorization(Domain dm, TextReader reader)
        {
            m_Domain		= dm;
            m_arrTreeList	= dm.KnowTreeList;
            m_Reader		= reader;	
        }
        /// <summary>
        /// get categorization results
        /// </summary>
        /// <returns> array of CItemOut objects</returns>
		public ArrayList Results()
		{			
			// The reader is consumed by the first categorization, so its results are kept.
			if(!accomplished)
			{
				TextCategorize();
				accomplished = true;
			}
			return m_arrResults;
		}
        /// <summary>
        /// get top one categorization result
        /// </summary>
        public KnowNode  Result()
        {
            // Categorizes the text unless Results() already did. A text with no candidate
            // concepts has no top node.
            if(Results().Count == 0)
                return null;
            return ((CItemOut)m_arrResults[0]).kn;
        }
		
        // Private
        
        /// <summary>
        /// get categorization results
        /// </summary>
        private void TextCategorize()
        {
            // Rebuilds all state from the reader.
            Clear();
			
            TokenStream ts = new TokenStream(m_Domain, m_Reader);
            TagStatistic(ts);
            ConstructCandidateList();
			
            for(int i=0; i< m_arrCandiNodes.Count; i++)
            {
                WeightCalculate((KnowNode) m_arrCandiNodes[i]);
            }
			
            ListSort();
        }
        /// <summary>
        /// find all the matching nodes and compose them together
        /// </summary>
        private void ConstructCandidateList()
        {
            // Consumes the tag list from the front. Each tagged node becomes a candidate, and its
            // parent is pulled in too. All the parallel m_arrCandi* lists are appended in the same
            // step, so one index addresses the same node in every list.
            while(m_arrTagNodes.Count>0)
            {
                KnowNode kn = (KnowNode)m_arrTagNodes[0];
                if(!m_arrCandiNodes.Contains(kn))
                {
                    m_arrCandiNodes.Add(kn);
                    m_arrCandiNodeTimes.Add(m_arrTagNodesTimes[0]);										
                    m_arrCandiNodeMems.Add(new ArrayList());
                    m_arrCandiNodeSons.Add(new ArrayList());						
                    // AddNodeDefAtt must run once for every candidate added, or the weight lists
                    // fall out of step with m_arrCandiNodes.
                    AddNodeDefAtt();					
                }	
                else
                {
                    int index	= m_arrCandiNodes.IndexOf(kn);
                    m_arrCandiNodeTimes[index]	= (int)m_arrCandiNodeTimes[index] + (int)m_arrTagNodesTimes[0];
                }
				
                m_arrTagNodes.RemoveAt(0);
                m_arrTagNodesTimes.RemoveAt(0);
				
                // Only one level is walked up per node. A parent that was never tagged is not looked
                // at again for its own parent, because it does not pass through the tag list.
                if(kn.Parent != null)
                {
                    if(!m_arrCandiNodes.Contains(kn.Parent))
                    {
                        // A parent still waiting in the tag list is taken over now with its own
                        // count, which is then zeroed in that list. This way it is not counted a
                        // second time when the loop reaches it, and its own parent is still pulled in.
                        if(!m_arrTagNodes.Contains(kn.Parent))
                        {
                            m_arrCandiNodes.Add(kn.Parent);
                            // A parent that was never tagged starts with zero occurrences, so its
                            // score comes only from its sons and members.
                            m_arrCandiNodeTimes.Add(0);
                            AddNodeDefAtt();										
							
                            // The node goes into the parent's sons list when it is one of the
                            // parent's Children. Otherwise it is recorded as a member.
                            if(kn.Parent.Children.Contains(kn))
                            {
                                ArrayList nodelist =new ArrayList();
                                nodelist.Add(kn);
                                m_arrCandiNodeSons.Add(nodelist);
                                m_arrCandiNodeMems.Add(new ArrayList());
                            }
                            else
                            {
                                ArrayList nodelist =new ArrayList();
                                nodelist.Add(kn);
                                m_arrCandiNodeMems.Add(nodelist);
                                m_arrCandiNodeSons.Add(new ArrayList());
                            }
                        }
                        else
                        {
                            int index	= m_arrTagNodes.IndexOf(kn.Parent);
							
                            m_arrCandiNodes.Add(kn.Parent);
                            m_arrCandiNodeTimes.Add(m_arrTagNodesTimes[index]);
                            AddNodeDefAtt();										
							
                            if(kn.Parent.Children.Contains(kn))
                            {
                                ArrayList nodelist =new ArrayList();
                                nodelist.Add(kn);
                                m_arrCandiNodeSons.Add(nodelist);
                                m_arrCandiNodeMems.Add(new ArrayList());
                            }
                            else
                            {
                                ArrayList nodelist =new ArrayList();
                                nodelist.Add(kn);
                                m_arrCandiNodeMems.Add(nodelist);
                                m_arrCandiNodeSons.Add(new ArrayList());
                            }
							
                            m_arrTagNodesTimes[index]	= 0;
                        }
                    }
                    else
                    {
                        int index	= m_arrCandiNodes.IndexOf(kn.Parent);
						
                        if(kn.Parent.Children.Contains(kn))
                        {
                            if(!((ArrayList)m_arrCandiNodeSons[index]).Contains(kn))
                                ((ArrayList)m_arrCandiNodeSons[index]).Add(kn);
                        }
                        else
                        {
                            if(!((ArrayList)m_arrCandiNodeMems[index]).Contains(kn))
                                ((ArrayList)m_arrCandiNodeMems[index]).Add(kn);
                        }
                    }
                }				
            }
        }
        /// <summary>
        /// add node default attribute
        /// </summary>
        private void AddNodeDefAtt()
        {
            // -1 is the "not computed" sentinel checked in WeightCalculate.
            m_arrCandiNodeSelfWeight.Add( (float) (-1));
            m_arrCandiNodeConWeight.Add((float)(-1));
        }
        /// <summary>
        /// calculate weight of specified knowledge node
        /// </summary>
        /// <param name="kn">knowlege node</param>
        private void WeightCalculate(KnowNode kn)
        {
            int index		= m_arrCandiNodes.IndexOf(kn);
            // Skips nodes already scored through recursion from a parent that came earlier in the
            // loop.
            if((float)m_arrCandiNodeSelfWeight[index] != -1 && (float)m_arrCandiNodeConWeight[index] != -1)
                return;
            if(((ArrayList)m_arrCandiNodeMems[index]).Count == 0 && 0 == ((ArrayList)m_arrCandiNodeSons[index]).Count)
            {
                // A leaf candidate is scored by its raw frequency. With 3 hits in 50 tokens and 60
                // concepts this gives SelfWeight 0.06 and ConWeight 0.05.
                m_arrCandiNodeSelfWeight[index] = (float) (int)m_arrCandiNodeTimes[index] / (float) nTokens;
                m_arrCandiNodeConWeight[index] = (float) (int)m_arrCandiNodeTimes[index] / (float) nConcepts;
            }
            else
            {
                float infl		= (float) (int)m_arrCandiNodeTimes[index] / (float) nTokens;
                float conf		= (float) (int)m_arrCandiNodeTimes[index] / (float) nConcepts;
                float mems		= 0;
                float sons		= 0;
				
                if(0 < ((ArrayList)m_arrCandiNodeMems[index]).Count)
                {
                    foreach(KnowNode mem in ((ArrayList)m_arrCandiNodeMems[index]))
                    {
                        int i	= m_arrCandiNodes.IndexOf(mem);
                        // -1 marks a weight not yet computed, so children are scored first by
                        // recursion. The candidate order does not have to put children before
                        // parents.
                        if(-1 == (float)m_arrCandiNodeConWeight[i])
                            WeightCalculate(mem);
						
                        mems	+= (float)m_arrCandiNodeConWeight[i];
                    }
                    // Divides by the node's full Member count, not by the members found in the
                    // text, so members that were never tagged pull the average down.
                    mems		/=(float) kn.Member.Count;
                }
				
                if(0 < ((ArrayList)m_arrCandiNodeSons[index]).Count)
                {
                    int i		= 0;
                    foreach(KnowNode son in ((ArrayList)m_arrCandiNodeSons[index]))
                    {
                        int k	= m_arrCandiNodes.IndexOf(son);
                        if(-1 == (float)m_arrCandiNodeConWeight[k])
                            WeightCalculate(son);
						
                        sons	+= (float)m_arrCandiNodeConWeight[k];
                        i++;
                    }
					
                    // Unlike members, sons are averaged over the sons actually found in the text
                    // only.
                    sons		/=(float) i;
                }
				
                // Combines the three parts as a probabilistic OR: 1-(1-infl)(1-mems)(1-sons). With
                // infl=0.1, mems=0.2 and sons=0 this gives 0.1+0.2-0.02=0.28. Each part must stay
                // in 0..1 for the result to stay in 0..1.
                m_arrCandiNodeSelfWeight[index]= infl+mems+sons-infl*mems-infl*sons-mems*sons+infl*mems*sons;
                // Same OR combination, but seeded with the share of concepts instead of the share
                // of tokens. Members and sons feed their ConWeight, not their SelfWeight, into
                // both formulas.
                m_arrCandiNodeConWeight[index] = conf+mems+sons-conf*mems-conf*sons-mems*sons+conf*mems*sons;
            }
        }
        /// <summary>
        /// sort list, assgning higher score objects to the top
        /// </summary>
        private void ListSort()
        {
            for(int i=0;i<m_arrCandiNodes.Count;i++)
            {
                // The results are ranked by SelfWeight, the token-based score. ConWeight is used
                // only inside the recursion.
                CItemOut obj = new CItemOut((KnowNode) m_arrCandiNodes[i], (float) m_arrCandiNodeSelfWeight[i]);
                m_arrResults.Add(obj);
            }     
            // CompareTo orders by ascending weight, and Reverse puts the highest score first.
            m_arrResults.Sort();
            m_arrResults.Reverse();
        }
        /// <summary>
        /// statistics the occurences of tokens in the text
        /// </summary>
        private void TagStatistic(TokenStream ts)
        {
            Token token;
            while((token = ts.Next()) != null)
            {
                if(token.Ispunctuation)
                    continue;
				
                // Punctuation is left out of nTokens. nConcepts counts every concept hit, so a
                // token that maps to several nodes adds several to it.
                nTokens ++;
                // Tokens with no concept still count toward nTokens and so dilute every score.
                if(token.NodeSerial != null && token.NodeSerial.Count >0)
                {
                    nConcepts	+= token.NodeSerial.Count;
                    for(int i = 0; i< token.NodeSerial.Count; i++)
                    {
                        int index = m_arrTagNodes.IndexOf(token.NodeSerial[i]);
                        if(index < 0)
                        {
                            m_arrTagNodes.Add(token.NodeSerial[i]);
                            m_arrTagNodesTimes.Add(1);	
                        }
                        else
                            m_arrTagNodesTimes[index]	= (int)m_arrTagNodesTimes[index]+1;
                    }
                }
            }
        }
        /// <summary>
        /// categorization object clean up
        /// </summary>
        private void Clear()
        {
            nTokens							= 0;
            nConcepts						= 0;
            m_arrTagNodes					= new ArrayList();
            m_arrCandiNodes			= new ArrayList();
            m_arrCandiNodeMems	= new ArrayList();
            m_arrCandiNodeSons	= new ArrayList();
            m_arrCandiNodeTimes	= new ArrayList();
            m_arrCandiNodeMemNum= new ArrayList();
            m_arrCandiNodeSelfWeight = new ArrayList();
            m_arrCandiNodeConWeight = new ArrayList();
            m_arrResults				= new ArrayList();
            m_arrTagNodesTimes			= new ArrayList();
        }
    }
    /// <summary>
    ///  list items, be composed of knowledge node object and its score
    /// </summary>
    public class CItemOut : IComparable
    {
        public KnowNode kn;
        public float fWeight;
		
        public CItemOut(KnowNode kn, float fw)
        {
            this.kn		= kn;
            fWeight		= fw;
        }
		
        #region IComparable Members
        /// <summary>
        /// Compares only the weight. The argument must be a CItemOut, or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return fWeight.CompareTo(((CItemOut)obj).fWeight);
        }
		
        #endregion
    }
}
