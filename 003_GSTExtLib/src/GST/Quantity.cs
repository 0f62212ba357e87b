/*
 * Parses text such as "10 KGS" or "5/NOS" into a decimal amount and a unit string, splitting on
 * spaces and slashes.
 */
using GSTExtLib.Utility;
using System;

namespace GSTExtLib.GST
{
    class Quantity
    {
        private string _value;
        private decimal _quantityValue;
        private string _quantityUnit;

        public decimal QuantityValue
        {
            get { return _quantityValue; }
        }
        public string QuantityUnit
        {
            get { return _quantityUnit; }
        }

        public Quantity(string value)
        {
            _value = value;
            setQuantityDetails();
        }
        private void setQuantityDetails()
        {
            if (string.IsNullOrEmpty(_value))
            {
                return;
            }
            // Empty pieces are dropped and tokens past the second are ignored; a first token that
            // fails to parse leaves the amount 0, and null or empty input leaves the unit null.
            string[] qty= _value.Split(new string[] { " ", "/" },StringSplitOptions.RemoveEmptyEntries);

            
            if (qty.Length >0)
            {
                decimal.TryParse(qty[0], out _quantityValue);
            }
            if (qty.Length > 1)
            {
                _quantityUnit = qty[1];
            }
        }
    }
}
