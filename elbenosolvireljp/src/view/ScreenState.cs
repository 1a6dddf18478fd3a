/*
 * Named screen states; the values follow declaration order, starting from zero.
 */
namespace elbeno.solvirel.jp.view
{
    public enum ScreenState
    {
        Entry,
        Active,
        Exiting,
        Exit,
        Locking,
        Lock,
        Foward,
        Hidden
    }
}
