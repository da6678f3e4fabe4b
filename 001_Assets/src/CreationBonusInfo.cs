/*
 * Pairs a recipe number with the time left on it, held as a TimeSpan.
 */
using System;

public struct CreationBonusInfo
{
    public int recipe_no;
    public TimeSpan rest_time;
}
