/*
 * Order key made of a number and a sub-number, with field-wise equality, an emptiness check, a
 * reset and a separator-joined text form.
 */
using System;
 
namespace BusinessLogik
{
    public struct OrderKey
    {
        public string Number;
        public string SubNumber;

        public OrderKey(string number, string subNumber)
        {
            Number = number;
            // The sub-number is trimmed, then right-aligned to width 2, e.g. "3 " becomes " 3"; a
            // null subNumber throws at Trim.
            subNumber = subNumber.Trim();
            SubNumber = subNumber.PadLeft(2, ' ');
        }

        public string Format(char separator)
        {
            return Number + separator + SubNumber;
        }

        public bool Equals(OrderKey order)
        {
            return (Number == order.Number) && (SubNumber == order.SubNumber);
        }

        public bool Empty()
        {
            return string.IsNullOrEmpty(Number) && string.IsNullOrEmpty(SubNumber);
        }

        public void Clear()
        {
            Number = "";
            SubNumber = "";
        }
    }
}
