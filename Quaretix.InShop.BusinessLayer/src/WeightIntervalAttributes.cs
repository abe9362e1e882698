/*
 * A plain field store for a weight interval: a minimum and maximum, the linked postage interval,
 * and default prices with and without VAT. It is keyed by IDWeightInterval, and its numbers start
 * at int.MinValue.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class WeightIntervalAttributes : BaseAttributes
    {
        public Int32 IDWeightInterval = Int32.MinValue;
        public double Minimum = int.MinValue;
        public double Maximum = int.MinValue;
        public Int32 IDPostageInterval = Int32.MinValue;
        public double DefaultPrice = int.MinValue;
        public double DefaultPriceWithVAT = int.MinValue;

        public override int GetPrimaryKey() { return IDWeightInterval; }

        public override void SetPrimaryKey(int Value) { IDWeightInterval = Value; }
    }
}
