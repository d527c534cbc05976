/*
 * One equipment entry of an organizer station: category, name and specification text.
 */
namespace selvovan.ViewModel.Organizer;

public class EquipmentViewModel
{
  public string? Categorie { get; set; }
  public string? Name { get; set; }
  public string? Spezification { get; set; }
}
