/*
 * Declares one public string field on the partial EastAsianWidthData class.
 */
using UnityEngine;
public partial class EastAsianWidthData
{
    public string rangesList;
}
