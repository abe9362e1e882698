using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Objekt PickupPointOpening implementuje Data Access Layer pro jednu entitu databáze - časy otevření výdejního místa.
    /// </summary>
    public class PickupPointOpening : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Atributy objektu jako typovaná datová struktura.
        /// </summary>
        private PickupPointOpeningAttributes _Attributes = new PickupPointOpeningAttributes();

        /// <summary>
        /// Odkaz na objekt pobočky
        /// </summary>
        private PickupPoint _PickupPoint = null;

        /// <summary>
        /// Konstruktor pro nově vytvářený objekt.
        /// </summary>
        private PickupPointOpening(BusinessCore core)
            : base(core)
        {

        }

        #region Object Constructors

        /// <summary>
        /// Konstruktor pro případ, že je znám primární klíč z DB - typicky načtěný k zobrazení ze zobrazovací vrstvy.
        /// </summary>
        public PickupPointOpening(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Konstruktor pro import z DataTable.
        /// </summary>
        public PickupPointOpening(BusinessCore inBusinessCore, ObjectAttributes attributes) : base(inBusinessCore, attributes) { }

        /// <summary>
        /// Konstruktor pro tranfeser data z jiného objektu.
        /// </summary>
        public PickupPointOpening(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public PickupPointOpening(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Konstruktor pro zadaný vztažený objekt (objekt v roli primárního klíče).
        /// </summary>
        public PickupPointOpening(BusinessCore inBusinessCore, PickupPoint inPickupPoint, int Day, bool CreateNewIfNotExists) 
            : base(inBusinessCore)
        {
            // A null pickup point throws at once, so no lookup or creation is attempted against a
            // missing parent.
            if (inPickupPoint == null) throw new ENullObject();

            // int.MinValue marks a pickup point that has not been saved yet and so has no key;
            // such a point cannot have stored opening rows, so no lookup is made.
            if (inPickupPoint.IDPickupPoint != int.MinValue)
            {
                // The lookup matches on the pair of pickup point key and day, so each pickup point
                // is expected to hold at most one opening row per day.
                string[] objNames = new string[] { "intIDPickupPoint", "intDay" };
                object[] objValues = new object[] { inPickupPoint.IDPickupPoint, Day };

                try
                {
                    // When a matching row exists it is loaded here; when it does not,
                    // EdbItmNotExists drives the choice between creating a new row and returning
                    // an empty object.
                    LoadByForeignKeys(objNames, objValues);
                }
                catch (EdbItmNotExists)
                {
                    // When the row is missing and CreateNewIfNotExists is false, the exception is
                    // swallowed and the object stays unloaded rather than failing.
                    if (CreateNewIfNotExists) createNew(inPickupPoint, Day);
                }
            }
            else if (CreateNewIfNotExists) createNew(inPickupPoint, Day);
            else throw new EObjectNotInserted();
        }

        /// <summary>
        /// Public konstruktor pro nově vytvořený objekt.
        /// </summary>
        public static PickupPointOpening CreateNew(BusinessCore core, PickupPoint inPickupPoint, int Day)
        {
            // This uses the bare private constructor, so the object starts empty and is given its
            // parent and day through the property setters.
            PickupPointOpening newObject = new PickupPointOpening(core);
            // Setting PickupPoint also copies the point's key into IDPickupPoint, so Day must be
            // assigned separately.
            newObject.PickupPoint = inPickupPoint;
            newObject.Day = Day;

            return newObject;
        }

        /// <summary>
        /// Private metoda pro nově vytvořený objekt - založení objektu.
        /// </summary>
        private void createNew(PickupPoint inPickupPoint, int Day)
        {
            // Fills the attributes directly, bypassing SetAttrribute, and then marks the object
            // INSERTED so the next save creates a new row.
            _Attributes.Day = Day;
            _PickupPoint = inPickupPoint;
            // Copies the parent key at this moment; a parent that is still unsaved passes
            // int.MinValue here.
            _Attributes.IDPickupPoint = inPickupPoint.IDPickupPoint;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region Implementace abstraktních vlastností a metod tříd ground

        /// <summary>
        /// Vrací svoje atributy jako typovanou strukturu.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #endregion

        #region Atributy property

        /// <summary>
        /// Property pro atribut ID.
        /// </summary>
        public int ID
        {
            get
            {
                CheckAttributes();
                return _Attributes.ID;
            }
        }

        /// <summary>
        /// Property pro atribut intIDPickupPoint - IDPickupPoint.
        /// </summary>
        public int IDPickupPoint
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDPickupPoint;
            }
            set
            {
                _Attributes.IDPickupPoint = SetAttrribute(ref _Attributes.IDPickupPoint, value);

            }
        }

        /// <summary>
        /// Property pro atribut intDay - Day.
        /// </summary>
        public int Day
        {
            get
            {
                CheckAttributes();
                return _Attributes.Day;
            }
            set
            {
                _Attributes.Day = SetAttrribute(ref _Attributes.Day, value);

            }
        }

        /// <summary>
        /// Property pro atribut strOpeningMorning - OpeningMorning.
        /// </summary>
        public string OpeningMorning
        {
            get
            {
                CheckAttributes();
                return _Attributes.OpeningMorning;
            }
            set
            {
                _Attributes.OpeningMorning = SetAttrribute(ref _Attributes.OpeningMorning, value);

            }
        }

        /// <summary>
        /// Property pro atribut strCloseMorning - CloseMorning.
        /// </summary>
        public string CloseMorning
        {
            get
            {
                CheckAttributes();
                return _Attributes.CloseMorning;
            }
            set
            {
                _Attributes.CloseMorning = SetAttrribute(ref _Attributes.CloseMorning, value);

            }
        }

        /// <summary>
        /// Property pro atribut strOpeningAfternoon - OpeningAfternoon.
        /// </summary>
        public string OpeningAfternoon
        {
            get
            {
                CheckAttributes();
                return _Attributes.OpeningAfternoon;
            }
            set
            {
                _Attributes.OpeningAfternoon = SetAttrribute(ref _Attributes.OpeningAfternoon, value);

            }
        }

        /// <summary>
        /// Property pro atribut strCloseAfternoon - CloseAfternoon.
        /// </summary>
        public string CloseAfternoon
        {
            get
            {
                CheckAttributes();
                return _Attributes.CloseAfternoon;
            }
            set
            {
                _Attributes.CloseAfternoon = SetAttrribute(ref _Attributes.CloseAfternoon, value);

            }
        }

        /// <summary>
        /// Property pro atribut strOpeningEvening - OpeningEvening.
        /// </summary>
        public string OpeningEvening
        {
            get
            {
                CheckAttributes();
                return _Attributes.OpeningEvening;
            }
            set
            {
                _Attributes.OpeningEvening = SetAttrribute(ref _Attributes.OpeningEvening, value);

            }
        }

        /// <summary>
        /// Property pro atribut strCloseEvening - CloseEvening.
        /// </summary>
        public string CloseEvening
        {
            get
            {
                CheckAttributes();
                return _Attributes.CloseEvening;
            }
            set
            {
                _Attributes.CloseEvening = SetAttrribute(ref _Attributes.CloseEvening, value);

            }
        }

        /// <summary>
        /// Property pro atribut strRemark - Remark.
        /// </summary>
        public string Remark
        {
            get
            {
                CheckAttributes();
                return _Attributes.Remark;
            }
            set
            {
                _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value);

            }
        }

        #endregion Atributy property

        #region Property pro vazbu 1:M

        /// <summary>
        /// Property pro vazbu M:1 na výdejní místo PickupPoint
        /// </summary>
        public PickupPoint PickupPoint
        {
            get
            {
                // Resolves the parent through GetPropertyValue using IDPickupPoint and keeps the
                // result in _PickupPoint, so later reads reuse the cached reference.
                return _PickupPoint =
                       (PickupPoint)
                       GetPropertyValue("PickupPoint",
                                        _PickupPoint,
                                        IDPickupPoint);
            }
            private set
            {
                _PickupPoint = value;
                // A null value clears the reference but leaves the stored IDPickupPoint untouched.
                if (value != null) _Attributes.IDPickupPoint = value.IDPickupPoint;
            }
        }
        #endregion Property pro vazbu M:1

        #region Metody a funkce
        #region Save & internal save
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }
        #endregion Save & internal save

        /// <summary>
        /// Vrati informaci, zda ukladani je nezbytne i v pripade, kdy nejsou provedeny zadne zmeny.
        /// Dedi se, pokud ukladani neni nezbytne v pripade, kdy nejsou provedeny zadne zmeny.
        /// </summary>
        public override bool IsSaveUnchagedNeeded()
        {
            // Returning false means an opening row with no changes is skipped when saved.
            return false;
        }

        #endregion Metody a funkce
    }
}
