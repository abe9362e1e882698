/*
 * Records a sequence of boolean and axis choices made during a folding run, and can replay such a
 * sequence later. Each entry is a Decision subclass that holds its value, a DecisionType and a
 * tri-state validation flag. DecisionList is an ordered List of these entries with a cursor,
 * _CurrentIndex. The Add methods append an entry and advance the cursor, and the random variants
 * draw the value first. The getNext methods advance the cursor and then read the entry there, so a
 * recorded list can be walked in order after ResetCurrent, with IsNext used to check the type of
 * the upcoming entry first.
 */
using ParcelFilling.ParcelInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Base for recorded choices: IsValidated is null while a choice awaits checking, true once
    /// accepted and false once rejected, and NeedValidation and IsUsable are both derived from it.
    /// </summary>
    public abstract class Decision
    {
        public DecisionType Type { get; protected set; }
        public bool? IsValidated { get; set; }
        public bool NeedValidation { get { return !this.IsValidated.HasValue; } }
        public bool IsUsable { get {return this.IsValidated.HasValue && this.IsValidated.Value; } }
        public string PointName { get; internal set; }
        public string PacketName { get; internal set; }
        
        protected  Decision()
        {
        }
    }

    public class BoolDecision : Decision
    {
        public bool UsedBoolValue { get; private set; }

        public BoolDecision(bool value, DecisionType type)
        {
            this.UsedBoolValue = value;
            this.Type = type;
        }

        public void SetBoolValue(bool value, bool validated)
        {
            this.UsedBoolValue = value;
            this.IsValidated = validated;
        }

        /// <summary>
        /// Prints 1 or 0, then + or - once validated, while an unvalidated entry gets ? only for
        /// Orientation. The type name is prefixed unless the type is OnCant, so an unvalidated
        /// Orientation true prints Orientation-1? and a rejected OnCant false prints 0-.
        /// </summary>
        public override string ToString()
        {
            string output = this.UsedBoolValue ? "1" : "0";
            if (this.IsValidated==null)
            {
                if (this.Type == DecisionType.Orientation)
                    output += "?";
            }
            else if(this.IsValidated.Value==true)
                output += "+";
            else
                output += "-";

            if (Type!= DecisionType.OnCant)
                output = this.Type.ToString() + "-" + output;
            return output;
        }
    }

    public class AxisDecision : Decision
    {
        public ParcelInterfaces.Axis UsedAxis { get; private set; }

        public AxisDecision( ParcelInterfaces.Axis axis, DecisionType type)
        {
            this.UsedAxis = axis;
            this.Type = type;
        }

        /// <summary>
        /// Uses the same suffix rules as BoolDecision, but the axis name is never prefixed with the
        /// decision type.
        /// </summary>
        public override string ToString()
        {
            string output = this.UsedAxis.ToString();
            if (this.IsValidated == null)
            {
                if (this.Type == DecisionType.Orientation)
                    output += "?";
            }
            else if (this.IsValidated.Value == true)
                output += "+";
            else
                output += "-";
            return output;
        }

        public void SetAxis(ParcelInterfaces.Axis axis, bool validated)
        {
            this.UsedAxis = axis;
            this.IsValidated = validated;
        }

    }

    public class DecisionList : List<Decision> 
    {
        /// <summary>
        /// Shared by every DecisionList instance and seeded from the current clock ticks truncated
        /// to int.
        /// </summary>
        static Random _rnd = new Random((int) DateTime.Now.Ticks);
        FoldingOptions _options = null;
        /// <summary>
        /// Cursor used both when appending and when replaying; it starts at 0.
        /// </summary>
        int _CurrentIndex = 0;

        /// <summary>
        /// 2000 is only the initial capacity; the list grows beyond it as needed.
        /// </summary>
        public DecisionList(FoldingOptions options): base(2000)
        {
            _options = options;
        }

        public FoldingOptions WithOptions
        {
            get { return this._options; }
        }

        public int CurrentIndex
        {
            get { return _CurrentIndex; }
        }

        public Decision CurrentDecision
        {
            get 
            {
                if (CurrentIndex < Count)
                    return this[CurrentIndex];
                else
                    return null;
            }
        }

        /// <summary>
        /// The copy shares the same Decision objects and options but starts with its own cursor at
        /// 0.
        /// </summary>
        public DecisionList TakeFirst(int count)
        {
            DecisionList result = new DecisionList(this._options);
            result.AddRange(this.Take(count));
            return result;
        }

        public override string ToString()
        {
            return this.ToString(true);
        }

        /// <summary>
        /// Every tenth entry is labelled with its index, and a line break follows entries 0, 100,
        /// 200 and so on, so entry 0 prints as 0: followed by the entry and a newline.
        /// </summary>
        public string ToString(bool withSeparator)
        {
            string separator = String.Empty;
            if (withSeparator)
                separator = "; ";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                if (i > 0)
                    sb.Append(separator);
                if (i % 10 == 0)
                    sb.Append(i.ToString()+":");
                sb.Append(this[i].ToString());
                if (i % 100 == 0)
                    sb.AppendLine();
            }
            return sb.ToString();
        }

        internal void ResetCurrent()
        {
            // -1 places the cursor before the first entry, since getNextBool and getNextAxis
            // increment before reading, and each append increments after adding so the cursor then
            // names the newly added entry.
            this._CurrentIndex = -1;
        }

        internal bool AddBool(bool value, DecisionType type)
        {
            return this.AddBool(value, type, null);
        }

        /// <summary>
        /// asValidated lets a replayed entry keep the validation state it had when it was recorded.
        /// </summary>
        internal bool AddBool(bool value, DecisionType type, bool? asValidated)
        {
            BoolDecision current = new BoolDecision(value, type);
            current.IsValidated = asValidated;
            this.Add(current);
            this._CurrentIndex++;
            return current.UsedBoolValue;
        }

        internal bool AddRandomBool(int probability, DecisionType type)
        {
            bool result = Container.getBoolWithProbability(probability);
            AddBool(result, type);
            return result;
        }


        internal void AddAxis(ParcelInterfaces.Axis axis, DecisionType type)
        {
            this.AddAxis(axis, type, null);
        }

        internal void AddAxis(ParcelInterfaces.Axis axis, DecisionType type, bool? asValidated)
        {
            AxisDecision current = new AxisDecision(axis, type);
            current.IsValidated = asValidated;
            this.Add(current);
            this._CurrentIndex++;
        }

        /// <summary>
        /// Without preferXY, each of the three axis values 0, 1 and 2 is drawn uniformly. With
        /// preferXY, a draw from 0 to 99 gives x for 0 to 44, y for 45 to 90 and z for 91 to 99, so
        /// x gets 45 percent, y 46 percent and z 9 percent.
        /// </summary>
        internal ParcelInterfaces.Axis AddRandomAxis(DecisionType type, bool preferXY)
        {
            ParcelInterfaces.Axis axis = ParcelInterfaces.Axis.z;
            if (!preferXY)
            {
                int n = _rnd.Next(0, 3);
                axis = (ParcelInterfaces.Axis)n;
            }
            else
            {
                int n = _rnd.Next(100);
                if (n > 90) axis = ParcelInterfaces.Axis.z;
                else if (n < 45) axis = ParcelInterfaces.Axis.x;
                else axis = ParcelInterfaces.Axis.y;
            }
            AddAxis(axis, type);
            return axis;
        }

        /// <summary>
        /// Advances before reading, so after ResetCurrent the first call returns entry 0. Past the
        /// end, CurrentDecision is null and the type check throws InvalidCastException.
        /// </summary>
        internal bool getNextBool()
        {
            this._CurrentIndex++;
            if (this.CurrentDecision is BoolDecision)
            {
                BoolDecision next = this.CurrentDecision as BoolDecision;
                return next.UsedBoolValue;
            }
            else
                throw new InvalidCastException("Current decision is not of boolean type");
        }

        internal ParcelInterfaces.Axis getNextAxis()
        {
            this._CurrentIndex++;
            if (this.CurrentDecision is AxisDecision)
            {
                AxisDecision next = this.CurrentDecision as AxisDecision;
                return next.UsedAxis;
            }
            else
                throw new InvalidCastException("Current decision is not of Axis type");
        }

        /// <summary>
        /// Peeks at the entry after the cursor without consuming it. A type mismatch pushes the
        /// cursor to Count, after which every IsNext call returns false and CurrentDecision returns
        /// null, which ends replay of the list.
        /// </summary>
        internal bool IsNext(DecisionType type)
        {
            if (this.Count > this._CurrentIndex + 1)
            {
                var nextDecision = this[this._CurrentIndex + 1];
                if (nextDecision.Type == type)
                    return true;
                else
                    this._CurrentIndex = this.Count; // preskakuje sa na koniec, predpoklada sa, ze ak dany typ rozhodnutia nebude nasledovat. tak uz nebude nikdy nasledovat
            }
            return false;
        }

    }
}
