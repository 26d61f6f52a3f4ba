/*
 * Tells a file entry from a directory entry, fixed as 0 and 1.
 */
namespace DxDvrCapture.Core
{
    public enum EntryTypeEnum : int
    {
        File = 0,
        Dir = 1
    }
}
