/*
 * Keeps custom order states, numbered above 100, mapped to inner states, with optional display
 * names, in the ORDERSTATEMAPPINGS global-settings section. The INNERSTATES subsection stores keys
 * like "State_105" with short values, and NAMES stores the same keys with string values. Load
 * rebuilds the list from the section. Add, SetStateName and Remove change the in-memory data and
 * the subsection values at once, but only set a flag, so Save must be called to write the section
 * out.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/*
	 kolekce odpovidajici globalni sekci ORDERSTATEMAPPINGS, kterou respektive jejího podsekce INNERSTATES nalezneme v GLOBAL_SETTINGS 
	 */
	public class OrderStateMappings : List<OrderStateMapping>
	{
		GlobalSettSection section;
		BusinessCore _core;
		/// <summary>
		/// Filled lazily by loadNames; null means the names have not been read yet.
		/// </summary>
		Dictionary<short, string> _names;
		/// <summary>
		/// Set by every method that edits the section; Save writes the section only while it is
		/// true.
		/// </summary>
		bool _changed = false;

		public OrderStateMappings(BusinessCore core)
		{
			_core = core;
			section = core.GetGlobalSettSection("ORDERSTATEMAPPINGS");
		}

		private int getStateIndex(short state)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].State == state)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns -1 when the state has no mapping; Add relies on this to detect a new state.
		/// </summary>
		public short GetInnerState(short state)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].State == state)
					return this[i].InnerState;
			}
			return -1;
		}
		public void Add(short state, short innerState)
		{
			// States up to 100 are rejected, so Add(50, 3) throws while Add(105, 3) is stored.
			if (state <= 100)
				throw new ArgumentException("Custom states MUST have value > 100");

			ensureSection();

			short value = GetInnerState(state);
			// An existing mapping is left unchanged, so a second Add with another inner state does
			// not update it, though the changed flag is still set.
			if (value == -1)
			{
				OrderStateMapping osm = new OrderStateMapping();
				osm.State = state;
				osm.InnerState = innerState;
				base.Add(osm);
				osm.Save(section);
			}

			_changed = true;
		}

		public string GetStateName(short state)
		{
			// Without a section no names exist, so the result is the empty string.
			if (section == null)
				return string.Empty;


			if (_names == null)
				loadNames();
			if (_names != null)
			{
				string name = string.Empty;
				// TryGetValue overwrites name with null on a miss, so a state without a name
				// returns null, not the empty string.
				_names.TryGetValue(state, out name);
				return name;
			}
			else
				throw new Exception("State names not loaded");
			
		}
		public void SetStateName(short state,   string name)
		{
			// The section has to exist before GetStateName runs below, otherwise it would report
			// the empty string.
			ensureSection();

			if (_names == null)
				loadNames();
			if (_names != null)
			{
				string orignName = GetStateName(state);
				if (orignName != name)
				{
					GlobalSettSubSection subsection = section.FindSubSection("NAMES");
					
					_changed = true;
					// A null or empty name deletes the entry from both the dictionary and the
					// NAMES subsection.
					if (string.IsNullOrEmpty(name))
					{
						if (_names.ContainsKey(state))
							_names.Remove(state);
						if (subsection != null)
						{
							GlobalSettValue settval = subsection.GetSettValueObject("State_" + state.ToString());
							if (settval != null)
							{
								int index = subsection.Values.IndexOf(settval);
								subsection.Values.Remove(index);
							}
						}

					}
					else
					{
						if (_names.ContainsKey(state))
							_names[state] = name;
						else
							_names.Add(state, name);
						if (subsection == null)
						{
							// The NAMES subsection is created on the first name written.
							subsection = section.AddNewSubSection();
							subsection.SubSectionCode = "NAMES";
						}
						subsection.SettGlobalValue("State_" + state.ToString(), name, true);
					}
				}
			}
			else
				throw new Exception("State names not loaded");
		}

		public void Load(bool withNames)
		{
			// The list is cleared before reading; names are reloaded only when withNames is true
			// and are otherwise left as they were.
			_changed = false;
			this.Clear();
			if (section != null)
			{
				GlobalSettSubSection subsection = section.FindSubSection("INNERSTATES");
				if (subsection != null)
				{
					for (int i = 0; i < subsection.Values.Count; i++)
					{
						GlobalSettValue value = subsection.Values[i];
						if (value.KeyName != null && value.KeyName.StartsWith("State_"))
						{
							object settvalue = value.GetSettValue();
							if (settvalue is short)
							{
								// Removes the 6-character "State_" prefix, so "State_105" gives
								// "105".
								string str = value.KeyName.Substring(6);
								if (!string.IsNullOrEmpty(str))
								{
									short state = -1;
									if (short.TryParse(str, out state))
									{
										// Entries at or below 100, and keys that do not parse as a
										// short, are skipped.
										if (state > 100)	//custom state, ulozeny obrazek je inner state
										{
											short innerState = (short)settvalue;
											OrderStateMapping o = new OrderStateMapping();
											o.State = state;
											o.InnerState = innerState;
											base.Add(o);
										}
									}
								}
							}
						}
					}
				}
				if (withNames)
				{
					loadNames();
				}
			}
		}
		public void Save()
		{
			if (_changed)
			{
				section.PrepareForUpdate();
				section.Save();
				_changed = false;
			}
		}

		/// <summary>
		/// Removes the mapping and its INNERSTATES value when present, and also clears the state's
		/// name whenever names have been loaded, even if no mapping existed.
		/// </summary>
		public void Remove(short state)
		{
			int value = getStateIndex(state);
			if (value != -1)//inner
			{
				RemoveAt(value);

				GlobalSettSubSection subsection = section.FindSubSection("INNERSTATES");
				GlobalSettValue settval = subsection.GetSettValueObject("State_" + state.ToString());
				if (settval != null)
				{
					subsection.Values.Remove(settval);
				}
				_changed = true;
			}
			if (_names != null)
			{
				SetStateName(state, string.Empty);
			}
		}

		/// <summary>
		/// Every caller reaches this with a section present. On duplicate keys the first value read
		/// is kept.
		/// </summary>
		private void loadNames()
		{
			_names = new Dictionary<short, string>();
			GlobalSettSubSection subsection = section.FindSubSection("NAMES");
			if (subsection != null)
			{

				for (int i = 0; i < subsection.Values.Count; i++)
				{
					GlobalSettValue value = subsection.Values[i];
					if (value.KeyName != null && value.KeyName.StartsWith("State_"))
					{
						object settvalue = value.GetSettValue();
						if (settvalue is string)
						{
							string str = value.KeyName.Substring(6);
							if (!string.IsNullOrEmpty(str))
							{
								short state = -1;
								if (short.TryParse(str, out state))
								{
									string name = (string)settvalue;
									if (!_names.ContainsKey(state))
										_names.Add(state, name);
								}
							}
						}
					}
				}
			}
		}

		private void ensureSection()
		{
			if (section == null)
			{
				section = _core.CreateGlobalSettSection();
				section.SectionCode = "ORDERSTATEMAPPINGS";
			}
		}

		/// <summary>
		/// Returns one above the highest mapped state, starting from 100. An empty list gives 101,
		/// and states 101 and 105 give 106. A maximum of 32767 wraps to -32768 in the short cast.
		/// </summary>
		public short getNewState()
		{
			short max =  100;
			for (int i = 0; i < this.Count; i++)
			{
				OrderStateMapping item = this[i];
				if (item.State > max)
					max = item.State;
			}

			return (short)(max + 1);
		}
	}

	public class OrderStateMapping
	{
		public short State;
		public short InnerState;

		/// <summary>
		/// Writes or overwrites this state's "State_n" value under INNERSTATES, creating the
		/// subsection when it is missing.
		/// </summary>
		public void Save(GlobalSettSection section)
		{
			GlobalSettSubSection subsection = section.FindSubSection("INNERSTATES");
			if (subsection == null)
			{
				subsection = section.AddNewSubSection();
				subsection.SubSectionCode = "INNERSTATES";
			}
			subsection.SettGlobalValue("State_" + State.ToString(), InnerState, true);
		}
	}
}
