/// <summary>
/// Marks a mob drop as either empty, 0, or MVP, 1.
/// </summary>
internal enum Mobdrop
{
    MOBDROP_TYPE_EMPTY  = 0,    /**空**/

    MOBDROP_TYPE_MVP    = 1,    //!　mobdropのmvp
}
