/*
 * Describes one named, categorised value with display text and a description.
 */
namespace MilaVia.Classes
{
  public interface IPropertyDescriptorItem
  {
    string Name { get; }
    object Value { get; set; }
    string Description { get; }
    string DisplayName { get; }
    string Category { get; }
  }
}
