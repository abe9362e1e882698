using System;
using System.Collections.Generic;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// A log note. NoteTime equal to MinValue means the note has no time.
	/// </summary>
	public struct ProtocolNotesItem
	{
		public readonly DateTime NoteTime;
		public readonly string NoteText;

		public ProtocolNotesItem(string NoteText, DateTime NoteTime)
		{
			this.NoteTime = NoteTime;
			this.NoteText = NoteText;
		}

		public override string ToString()
		{
			if(NoteTime == DateTime.MinValue)
				return NoteText ?? String.Empty;
			else
				return (NoteTime.ToString()+": " + (NoteText ?? String.Empty));
		}
	}

	/// <summary>
	/// A thread-safe list of notes. Every access to List must hold syncRoot, because the writer and
	/// TransferFrom both lock it.
	/// </summary>
	public class ProtocolNotes
	{
		public readonly object syncRoot = new object();
		public readonly List<ProtocolNotesItem> List = new List<ProtocolNotesItem>();

		public void Add(string NoteText)
		{
			lock(syncRoot)
			{
				this.List.Add(new ProtocolNotesItem(NoteText, DateTime.MinValue));
			}
		}
		public void Add(string NoteText, DateTime NoteTime)
		{
			lock(syncRoot)
			{
				this.List.Add(new ProtocolNotesItem(NoteText, NoteTime));
			}
		}

		/// <summary>
		/// Moves all notes from the source into this list and empties the source. The source lock
		/// is taken before this one, so two transfers running in opposite directions at the same
		/// time can block each other.
		/// </summary>
		public void TransferFrom(ProtocolNotes SourceNotes)
		{
			if(SourceNotes != null)
			{
				lock(SourceNotes.syncRoot)
				{
					if(SourceNotes.List != null)
					{
						if(SourceNotes.List.Count > 0)
						{
							lock(this.syncRoot)
							{
								foreach(ProtocolNotesItem item in SourceNotes.List)
								{
									List.Add(item);
								}
								SourceNotes.List.Clear();
							}
						}
					}
				}
			}
		}
	}
}
