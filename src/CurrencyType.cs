/*
 * Currencies are Gold 0, Crystal 1 and Data 2; None is -1 and Total is 3.
 */
using System;

[Serializable]
public enum CurrencyType
{
    None = -1,
    Gold,
    Crystal,
    Data,
    Total
}
