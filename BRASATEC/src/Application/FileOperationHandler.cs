/*
 * Declares a callback type that receives a single file name as a string.
 */
namespace BRASATEC.Application
{
    public delegate void FileOperationHandler(string strFileName);
}
