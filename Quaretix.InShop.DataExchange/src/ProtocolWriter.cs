/*
 * Writes a run protocol as an XML document through one XmlTextWriter opened in the constructor.
 * The constructor starts a PROTOCOL root carrying the run time, optional time-zone data and the
 * manager version. Callers then open ACTION elements, nest SUBACTION elements inside them, and add
 * results, errors, exceptions, notes and data nodes, flushing after each write so the file stays
 * current. The methods share state about the open action and subaction: flags, current id and
 * name, an open count and start times. Opening a new action, or a subaction with a different name,
 * ends the previous one first, and Close ends whatever is still open before ending the document.
 */
using System;
using System.Xml;
using Quaretix.InShop.Misc;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using System.Collections.Concurrent;
using Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.DataExchange
{
	public class ProtocolWriter
	{
		/// <summary>
		/// Path actually written, which differs from the requested one when the old file could not
		/// be deleted.
		/// </summary>
		string _FileName = null;
		string _SubactionName;
		/// <summary>
		/// Number of SUBACTION elements started and not yet ended; EndActionElement closes all of
		/// them before writing DURATION.
		/// </summary>
		int _openSubactions = 0;
		XmlTextWriter writer;
		/// <summary>
		/// Moment the protocol started; every Time attribute is the elapsed span from it.
		/// </summary>
		DateTime timer;
		DateTime _actionStartTime;
		public string FileName { get { return _FileName; } }

		public ProtocolWriter(string lFileName, string managerVersion)
		{
			#region On file exists
			// An existing file is deleted. If that throws IOException, names with ~1 to ~99 before
			// the extension are tried in turn, and the first one that is missing or can be deleted
			// is used. Example: log.xml locked and log~1.xml missing gives log~1.xml. If all 99
			// fail, log~99.xml is used anyway.
			if(System.IO.File.Exists(lFileName))
			{
				try { System.IO.File.Delete(lFileName); }
				catch(System.IO.IOException) //sitaroc a jiny chony
				{
					string dirname = System.IO.Path.GetDirectoryName(lFileName);
					string filename = System.IO.Path.GetFileNameWithoutExtension(lFileName);
					string ext = System.IO.Path.GetExtension(lFileName);
					for(int i = 1; i < 100; i++)
					{
						lFileName = System.IO.Path.Combine(dirname, filename + "~" + i + ext);

						if(System.IO.File.Exists(lFileName))
						{
							try
							{
								System.IO.File.Delete(lFileName);
								break;
							}
							catch(System.IO.IOException) //sitaroc a jiny chony
							{
							}
						} else
							break;
					}
				}
			}
			#endregion
			_FileName = lFileName;
			string dir = System.IO.Path.GetDirectoryName(_FileName);
			// A bare file name has an empty directory part and is left alone; otherwise a missing
			// folder is created before the writer opens the file.
			if(!String.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
				System.IO.Directory.CreateDirectory(dir);

			writer = new XmlTextWriter(_FileName, System.Text.Encoding.UTF8);
			writer.WriteStartDocument();
			writer.WriteStartElement("PROTOCOL");
			writer.WriteStartAttribute("Run");
			timer = DateTime.Now;
			writer.WriteString(timer.ToString());
			writer.WriteEndAttribute();

			var offset = TimeZone.CurrentTimeZone.GetUtcOffset(this.timer);
			// TimeZone and UtcTimeOffset are written only when the whole-hour UTC offset is not 1
			// in standard time or 2 in daylight time. The int cast truncates, so +5:30 counts as
			// 5. Example: offset -5 in standard time writes the standard name and "-5", and +3
			// writes "+3".
			if((int)offset.TotalHours != (timer.IsDaylightSavingTime() ? 2 : 1))
			{
				if(timer.IsDaylightSavingTime())
				{
					writer.WriteAttributeString("TimeZone", TimeZone.CurrentTimeZone.DaylightName);
					writer.WriteAttributeString("DaylightSavingTime", bool.TrueString);
				}
				else
					writer.WriteAttributeString("TimeZone", TimeZone.CurrentTimeZone.StandardName);

				var hourOffset = (int)TimeZone.CurrentTimeZone.GetUtcOffset(this.timer).TotalHours;
				var s = hourOffset.ToString(); if(hourOffset > 0) s = "+" + s;
				writer.WriteAttributeString("UtcTimeOffset", s);
			}

			writer.WriteStartAttribute("Manager_Version");
			writer.WriteString(managerVersion);
			writer.WriteEndAttribute();
			// The header reaches disk before any action is added.
			writer.Flush();
		}
		public void Flush()
		{lock(_writeLock)
		 {
			if(!CheckWriter(false))
				return;
			writer.Flush();
		 }
		}		
		public Guid SubactionId { get { return _SubactionId; } }
		/// <summary>
		/// When false, each new subaction ends the open one instead of nesting inside it.
		/// </summary>
		bool _subactionNestingEnabled = true;
		/// <summary>
		/// Guards the writer and the shared state. Methods holding it call others that take it
		/// again, which works because Monitor locks are reentrant.
		/// </summary>
		object _writeLock = new object();
		/// <summary>
		/// Ends any open subaction, then the action, which also closes remaining nested subactions,
		/// then the document and the file. After the writer is closed or has failed this does
		/// nothing.
		/// </summary>
		public void Close()
		{
			if(!CheckWriter(false)) return;
			lock(_writeLock)
			{
				if(SubActionAdded.Bool)
					EndSubActionElement();

				if(ActionAdded)
					EndActionElement();

				writer.WriteEndDocument();
				writer.Close();
			}
		}
		/// <summary>
		/// True while an ACTION element is open.
		/// </summary>
		bool ActionAdded = false;
		/// <summary>
		/// First result written for the current action outside a subaction; it is reset when the
		/// action ends.
		/// </summary>
		string _ActionResult = String.Empty;
		LockBool SubActionAdded = new LockBool(false);
		Guid _SubactionId = Guid.Empty;
		/// <summary>
		/// Start time per subaction id, used for Duration in WriteResult; entries are added but
		/// never removed here.
		/// </summary>
		ConcurrentDictionary<Guid, DateTime> _subactionStartTimes = new ConcurrentDictionary<Guid, DateTime>();
		/// <summary>
		/// Set once CheckWriter has closed a failed writer, so that close happens only once.
		/// </summary>
		LockBool ForceClosed = new LockBool(false);
		public void AddSettings(XmlNode node)
		{
			if(!CheckWriter(true)) return;
			// Copies the node and its subtree into the output at the current position.
			writer.WriteNode(node.CreateNavigator(), false);
		}
		public void AddActionElement(String Name)
		{
			if(!CheckWriter(true)) return;
			try
			{
				// Any previous action is ended first, so ACTION elements are siblings and never
				// nested.
				if(ActionAdded)
					EndActionElement();

				_actionStartTime = DateTime.Now;
				
				lock(_writeLock)
				{
					writer.WriteStartElement("ACTION");

					writer.WriteStartAttribute("Name");
					writer.WriteString(Name);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("Time");
					// Elapsed time since the protocol started, in TimeSpan form, e.g.
					// 00:01:05.1234567.
					writer.WriteString((DateTime.Now - this.timer).ToString());
					writer.WriteEndAttribute();

					ActionAdded = true;
					writer.Flush();
				}
			}
			catch { }
		}
		/// <summary>
		/// Direct writes through this bypass _writeLock and the action and subaction tracking.
		/// </summary>
		public System.Xml.XmlTextWriter Writer
		{
			get { return writer; }
		}
		/// <summary>
		/// Ignored unless an action is open. A new SUBACTION starts when none is open or the name
		/// differs, and with nesting enabled it goes inside the open one. A repeat call with the
		/// same name only adds a Count. A Count below zero means no count.
		/// </summary>
		public void AddSubActionElement(String Name, Guid id, long Count)
		{
			if(ActionAdded)
			{lock(_writeLock)
			 {
				if(!CheckWriter(true))
					return;

				if(!_subactionNestingEnabled && SubActionAdded.Bool)
					EndSubActionElement();

				if(!SubActionAdded.Bool || this._SubactionName!=Name)
				{
					writer.WriteStartElement("SUBACTION");
					_openSubactions++;
					this._SubactionName = Name;

					writer.WriteStartAttribute("Name");
					writer.WriteString(Name);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("Id");
					writer.WriteString(id.ToString());
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("Time");
					writer.WriteString((DateTime.Now - this.timer).ToString());
					writer.WriteEndAttribute();
					// After the count, the start tag is closed and a line break follows. Later
					// Count calls for the same element therefore take the SUBACTION-COUNT path.
					if(Count > -1)
					{
						writer.WriteStartAttribute("Count");
						writer.WriteValue(Count);
						writer.WriteEndAttribute();
						writer.WriteString("");
						writer.WriteRaw("\r\n");
					}
				}
				else
				{
					if(!(Count < 0))
					{
						// Element state means the start tag is still open and can still take an
						// attribute.
						if(writer.WriteState == WriteState.Element)
						{
							writer.WriteStartAttribute("Count");
							writer.WriteValue(Count);
							writer.WriteEndAttribute();
							writer.WriteString("");
							writer.WriteRaw("\r\n");
						}
						else if(writer.WriteState == WriteState.Content)
						{
							writer.WriteStartElement("SUBACTION-COUNT");
							writer.WriteStartAttribute("Id");
							writer.WriteString(id.ToString());
							writer.WriteEndAttribute();
							writer.WriteString(""); //kvuli popisku, na kterem bude zaovnana hodnota
							writer.WriteString(Count.ToString());
							writer.WriteEndElement();
						}
					}
				}

				writer.Flush();
				// TryAdd keeps the first start time when an id is reported again.
				_subactionStartTimes.TryAdd(id, DateTime.Now);
				_SubactionId = id;
				SubActionAdded.Change(true);
			}}
		}
		/// <summary>
		/// Ends the innermost open element, taken to be the current SUBACTION, and clears the
		/// current name and id. With nested subactions only the innermost is ended while the flag
		/// goes false; outer ones stay open until EndActionElement closes them by count.
		/// </summary>
		public void EndSubActionElement()
		{
			if(!SubActionAdded.Bool)
				return;
			lock(_writeLock)
			{
				if(!CheckWriter(true)) return;
				// Checked again inside the lock, since another thread may have ended the subaction
				// meanwhile. State is reset in finally even if writing throws.
				if(SubActionAdded.Bool)
				{
					try
					{
						writer.WriteEndElement();
						writer.WriteRaw("\r\n");
						writer.Flush();
					}
					catch { }
					finally
					{
						this._SubactionName = null;
						if(_openSubactions > 0) _openSubactions--;
						_SubactionId = Guid.Empty;
						SubActionAdded.Change(false);
					}
				}
			}
		}
		public void WriteSingleNode(String Name, Object Value)
		{
			if(!CheckWriter(true)) return;
			// A null value writes nothing.
			if(Value != null)
                lock(_writeLock)
                {
					writer.WriteElementString(Name, Value.ToString());
					writer.Flush();
                }
		}
		/// <summary>
		/// Closes the current subaction and any still-open nested ones by count, appends DURATION
		/// since AddActionElement, and ends ACTION. Example: two nested subactions with one already
		/// ended leaves a count of 1, so one more end tag comes before DURATION.
		/// </summary>
		public void EndActionElement()
		{
			if(!CheckWriter(true)) return;
			if(this.SubActionAdded.Bool)
				EndSubActionElement();
			if(ActionAdded)
			{
				try
				{
					lock(_writeLock)
					{
						while(_openSubactions > 0)
						{
							writer.WriteEndElement();
							_openSubactions--;
						}
						TimeSpan duration = (DateTime.Now - _actionStartTime);
						writer.WriteElementString("DURATION", duration.ToString());
						writer.WriteEndElement();
						writer.WriteRaw("\r\n");
						writer.Flush();
					}
				}
				catch { }
				finally
				{
					// Reset in finally so a failed write still leaves no action marked open.
					ActionAdded = false;
					_openSubactions = 0;
					this._ActionResult = String.Empty;
				}
			}
		}
		/// <summary>
		/// Outside a subaction, the first result of an action is remembered, and a later UNDEFINED
		/// that differs from it is dropped. Example: OK then UNDEFINED writes only OK, while
		/// UNDEFINED then OK writes both.
		/// </summary>
		public void WriteResult(String Value)
		{
			if(!CheckWriter(true)) return;
			bool WriteIt = true;
			if (ActionAdded && !this.SubActionAdded.Bool)
			{
				if(this._ActionResult == String.Empty)
				{
					this._ActionResult = Value;
				}
				else
				{
					if(this._ActionResult != Value)
					{
						if(Value == "UNDEFINED") WriteIt = false;
					}
				}
			}
			if(WriteIt)
			{
				lock(_writeLock)
				{
					writer.WriteStartElement("RESULT");
					writer.WriteString(Value);
					writer.WriteEndElement();
					writer.WriteRaw("\r\n");
					writer.Flush();
				}
			}
		}
		/// <summary>
		/// Filters like the overload above, then tags the result with the subaction id. A different
		/// open subaction is ended first, and Duration runs from the first time this id was seen.
		/// </summary>
		public void WriteResult(Guid subactionId, String Value)
		{
			if(!CheckWriter(true)) return;
			bool WriteIt = true;
			if(ActionAdded && !this.SubActionAdded.Bool)
			{
				if(this._ActionResult == String.Empty)
				{
					this._ActionResult = Value;
				}
				else
				{
					if(this._ActionResult != Value)
					{
						if(Value == "UNDEFINED") WriteIt = false;
					}
				}
			}
			if(WriteIt)
			{
				lock(_writeLock)
				{
					if(SubActionAdded.Bool && _SubactionId != subactionId)
					{
						EndSubActionElement();					
					}
					writer.WriteStartElement("RESULT");
					writer.WriteAttributeString("SubactionId",subactionId.ToString());
					DateTime started;
					if(this._subactionStartTimes.TryGetValue(subactionId, out started))
					{
						var dur = (DateTime.Now - started);
						writer.WriteAttributeString("Duration", dur.ToString());
					}

					writer.WriteString(Value);
					writer.WriteEndElement();
					writer.WriteRaw("\r\n");
					writer.Flush();
				}
			}
		}
		/// <summary>
		/// Returns false when the writer has failed or is closed. With AddTag, an attribute left
		/// open, for example by a direct Writer call, is ended so that an element can follow.
		/// </summary>
		private bool CheckWriter(bool AddTag)
		{
			if(writer.WriteState == WriteState.Error)
			{
				if(!ForceClosed.Bool)
				{
					lock(_writeLock)
					{
						writer.Flush();
						writer.Close();
						ForceClosed.Change(true);
					}
				}
				return false;
			}
			else if(writer.WriteState == WriteState.Closed)
				return false;
			else
			{
				if(AddTag)
				{
					lock(_writeLock)
					{
						if(writer.WriteState == WriteState.Attribute)
						{
							writer.WriteEndAttribute();
							writer.Flush();
						}
					}
				}
				return true;
			}
		}
		/// <summary>
		/// For the current subaction, each key becomes a child element holding its value. For any
		/// other id, the open subaction is ended first and the values are wrapped in SUBACTION-DATA
		/// carrying that id. Keys are used as element names.
		/// </summary>
		public void WriteDataNodes(Guid guid, Dictionary<string, long> data)
		{lock(_writeLock)
		 {
			if(this._SubactionId == guid)
			{
				foreach(string s in data.Keys)
				{
					writer.WriteElementString(s, data[s].ToString());
				}
			}
			else
			{
				if(SubActionAdded.Bool)
				{
					EndSubActionElement();
				}
				writer.WriteStartElement("SUBACTION-DATA");
				writer.WriteStartAttribute("SubactionId");
				writer.WriteString(guid.ToString());
				writer.WriteEndAttribute();
				foreach(string s in data.Keys)
				{
					writer.WriteElementString(s, data[s].ToString());
				}
				writer.WriteEndElement();
			}
			writer.Flush();
        }
		}
		public void WriteError(String ErrorName, String ErrorDescription)
		{
			if(!CheckWriter(true)) return;
			lock(_writeLock)
			{
				writer.WriteStartElement("ErrorName");
				writer.WriteString(ErrorName);
				writer.WriteEndElement();

				writer.WriteStartElement("ErrorDescription");
				writer.WriteString(ErrorDescription);
				writer.WriteEndElement();
				writer.Flush();
			}
		}
		public void WriteException(Exception E)
		{
			if(!CheckWriter(true)) return;
			WriteException(E, 0);
		}
		/// <summary>
		/// Writes Exception at depth 0 and InnerException below it. Recursion stops past depth 10,
		/// so at most 11 levels appear, and Data values that are exceptions recurse one level
		/// deeper too.
		/// </summary>
		protected void WriteException(Exception E, int RecursionDepth)
		{
			if(E == null) return;
			if(RecursionDepth > 10) return;

			lock(_writeLock)
			{
			writer.WriteStartElement(RecursionDepth == 0 ? "Exception" : "InnerException");
			writer.WriteAttributeString("Name", E.GetType().FullName);

			writer.WriteStartElement("Message");
			writer.WriteString(E.Message);
			writer.WriteEndElement();

			WriteException(E.InnerException, RecursionDepth + 1);

			if(E is System.Net.WebException)
			{
				writer.WriteStartElement("Status");
				writer.WriteString(((System.Net.WebException)E).Status.ToString());
				writer.WriteEndElement();
			}

			if(E is System.IO.Win32.Win32Exception)
			{
				writer.WriteStartElement("ErrorCode");
				writer.WriteString(((System.IO.Win32.Win32Exception)E).ErrorCode.ToString());
				writer.WriteEndElement();

				writer.WriteStartElement("ErrorDescription");
				writer.WriteString(((System.IO.Win32.Win32Exception)E).ErrorDescription);
				writer.WriteEndElement();
			}
			if(E.Data != null)
			{
				if(E.Data.Count > 0)
				{
					writer.WriteStartElement("Data");
					foreach(object o in E.Data.Keys)
					{
						string s = o.ToString();
						// Data keys become element names, so an empty key gets a fixed name.
						if(String.IsNullOrEmpty(s)) s = "no-key-name";
						writer.WriteStartElement(s);

						if(E.Data[o] is Exception) WriteException((Exception)E.Data[o], RecursionDepth + 1);
						else
							if(E.Data[o] != null) writer.WriteString(E.Data[o].ToString());

						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}

			writer.WriteStartElement("StackTrace");
			writer.WriteString(E.StackTrace);
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.Flush();
			}
		}
		/// <summary>
		/// The notes lock is held from writing through clearing, so a note added meanwhile waits
		/// and is neither lost nor written twice. Only timed notes get a Time attribute.
		/// </summary>
		public void WriteNotes(ProtocolNotes Notes)
		{
			if(!CheckWriter(true)) return;
			if(Notes != null)
			{
				if(Notes.List != null)
				{
					lock(Notes.syncRoot)
					{
						if(Notes.List.Count > 0)
						{
							lock(_writeLock)
							{
								foreach(ProtocolNotesItem item in Notes.List)
								{
									writer.WriteStartElement("Note");
									if(item.NoteTime != DateTime.MinValue) writer.WriteAttributeString("Time", item.NoteTime.ToString());
									writer.WriteValue(item.NoteText);
									writer.WriteEndElement();
								}
								writer.Flush();
							}
							Notes.List.Clear();
						}
					}
				}
			}
		}

		/// <summary>
		/// Affects later AddSubActionElement calls; nothing in this class sets nesting back to
		/// enabled.
		/// </summary>
		public void DisableSubactionsNesting()
		{
			this._subactionNestingEnabled = false;
		}
	}
}
