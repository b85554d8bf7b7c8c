/*
 * Declares a callback that receives one file name and returns nothing.
 */
namespace MilaVia.Types
{
    public delegate void OnProcessFile(string fileName);

}
