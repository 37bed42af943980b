/*
 * Stores one result value together with a timestamp taken from local time at construction.
 * CreateNewObject builds a fresh leaf and CopyMembers then copies both fields into it, so the copy
 * carries the original's timestamp instead of its own creation time.
 */
using System;

using NorleriaUtilities;
using BaseCommandObject;
using NorleriaDefines;

using CommandInterfaces;

namespace CommandEngine
	{
		public class ResultsLeaf : BaseCommandObj,IResultsLeaf
			{
				#region | Private Members |

				private DateTime m_DateTime;
				private object  m_ResultObject;
				#endregion | Private Members |
				#region | Ctor |
				public ResultsLeaf()
					{
						// DateTime.Now gives local time; SystemTime can overwrite it later.
						m_DateTime = DateTime.Now;
						m_Internal = true;
					}
				#endregion | Ctor |
				#region | BaseCommandObj Implementation |

				public override ICommandInterface CreateNewObject()
					{
            return new ResultsLeaf();
					}

				public override void CopyMembers(ICommandInterface NewObject)
					{
						ResultsLeaf NewLeaf = NewObject as ResultsLeaf;

						// A target that is not a ResultsLeaf is silently ignored.
						if(NewLeaf != null)
							{
								NewLeaf.m_DateTime = this.m_DateTime;
                // Copies the reference only, so both leaves share one result object.
                NewLeaf.m_ResultObject = this.m_ResultObject;
							}
					}
				#endregion | BaseCommandObj Implementation |
				#region | Private Methods |
				protected override bool Execute(RunModes Mode, IAppContext AppContext)
					{
						// A no-op that reports success.
						return true;
					}
				#endregion | Private Methods |
				#region | IResultsLeaf Implementation |
				public DateTime SystemTime 
					{
						get {return m_DateTime;}
            set { m_DateTime = value; }
					}

        public object ResultItem 
          {
            get {return m_ResultObject;}
            set { m_ResultObject = value;}
          }
				#endregion | IResultsLeaf Implementation |
      }
	}
