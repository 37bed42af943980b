/*
 * Holds the settings of a composite results node: a source item ID, a result item ID, a category
 * string and a flag for saving multiple results. Copying takes two steps: CreateNewObject makes a
 * blank instance, then CopyMembers fills its four fields from this one.
 */
using System;

using NorleriaUtilities;
using BaseCommandObject;
using NorleriaDefines;

using CommandInterfaces;

namespace CommandEngine
	{
		[NorleriaPlugin]
		public class ResultsComposite : BaseCommandObj,IResultsComposite
			{
				#region | Private Members |

				private bool m_MultipleResultsFlag;
				/// <summary>
				/// Starts as the value from ResultIDFactory.CreateNullGuid until ResultItemID is
				/// set.
				/// </summary>
				private Guid m_ResultItemID = ResultIDFactory.CreateNullGuid();
				private object m_SourceItemID = "";
				private string m_CategoryID = "";
				#endregion | Private Members |

				#region | Ctor |
				public ResultsComposite()

					{
						// Sets flags inherited from BaseCommandObj; instances from CreateNewObject
						// also run this constructor, so clones keep both marks.
						m_IsComposite = true;
						m_Internal = true;
					}
				#endregion | Ctor |

				#region | BaseCommandObj Implementation |

				public override ICommandInterface CreateNewObject()
					{
            return new ResultsComposite();
					}

				public override void CopyMembers(ICommandInterface NewObject)
					{
						ResultsComposite NewComposite = NewObject as ResultsComposite;

						// A target of another type is left untouched, with no error raised.
						if(NewComposite != null)
							{
								NewComposite.m_MultipleResultsFlag = this.m_MultipleResultsFlag;
                NewComposite.m_ResultItemID = this.m_ResultItemID;
                // Copies the reference only, so a mutable source ID object is shared by both
                // instances.
                NewComposite.m_SourceItemID = this.m_SourceItemID;
                NewComposite.m_CategoryID = this.m_CategoryID;
							}
					}
				#endregion | BaseCommandObj Implementation |
				#region | Private Methods |

				protected override bool Execute(RunModes Mode, IAppContext AppContext)
					{
						// Does no work and reports success for every mode and context.
						return true;
					}
				#endregion | Private Methods |
				#region | IResultsComposite Implementation |

        public object SourceItemID
          {
            get { return m_SourceItemID; }
            set { m_SourceItemID = value; }
          }
				public Guid ResultItemID 
					{
						get {return m_ResultItemID;}
            set { m_ResultItemID = value;}
					}

        public string ResultsCategory
          {
            get { return m_CategoryID; }
            set { m_CategoryID = value; }
          }
				public bool SaveMultipleResults 
					{
						get {return m_MultipleResultsFlag;}
            set { m_MultipleResultsFlag = value; }
					}
				#endregion | IResultsComposite Implementation |
			}
	}
