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
		/// is released before this one is taken, so the two locks are never held together.
		/// </summary>
		public void TransferFrom(ProtocolNotes SourceNotes)
		{
			if(SourceNotes != null)
			{
				List<ProtocolNotesItem> items = null;
				lock(SourceNotes.syncRoot)
				{
					if(SourceNotes.List != null)
					{
						if(SourceNotes.List.Count > 0)
						{
							items = new List<ProtocolNotesItem>(SourceNotes.List);
							SourceNotes.List.Clear();
						}
					}
				}
				if(items != null)
				{
					lock(this.syncRoot)
					{
						foreach(ProtocolNotesItem item in items)
						{
							List.Add(item);
						}
					}
				}
			}
		}
	}
}
