using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Vlastnost ISObjektu určená pro hodnotu s podmínkou, která je vložena do property.AdditionalProperties.
    /// </summary>
    public class DefaultProps : IConstraintWithValue
    {
        /// <summary>
        /// Constraint se kterým byla hodnota nalezena.
        /// </summary>
        public string Constraint { get; set; }
        /// <summary>
        /// Kterým atributem načtena hodnota.
        /// </summary>
        public string ConstraintValue { get; set; }

        /// <summary>
        /// Obsahuje vrácené hodnoty SQL constraintu.
        /// (pokud je constraint typu sort, nebo desc )
        /// </summary>
        public List<string> Instructions;


        /// <summary>
        /// Property jméno používané podmínkou.
        /// </summary>
        public string Property { get; set; }
        /// <summary>
        /// Hodnota.
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// Operátor porovnání.
        /// </summary>
        public EnumCompareOperator Operator { get; set; }

        /// <summary>
        /// Tohle je sort.
        /// </summary>
        public bool IsSort = false;

        /// <summary>
        /// Tohle je sort DESC.
        /// </summary>
        public bool IsDesc = false;

        /// <summary>
        /// The list is created on first use, so Instructions stays null until an instruction is
        /// added.
        /// </summary>
        internal void AddInstruction(string name)
        {
            if (Instructions == null)
                Instructions = new List<string>();

            Instructions.Add(name);
        }
    }
}
