/*
 * Holds one placeholder name and the text decoded for it while parsing.
 */
namespace MilaVia.Classes
{
  public struct MMStringFormaterValue
  {
    public string parameterName;
    public string parameterValue;
  }
}
