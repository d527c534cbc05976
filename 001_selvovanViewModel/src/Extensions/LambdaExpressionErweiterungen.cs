/*
 * Extension methods that read data-annotation metadata from a property, reached either through a
 * lambda such as () => model.Email or by type and property name, to get its display label or
 * whether it is required. For a lambda, the label comes from the member's own DisplayAttribute,
 * then from a DisplayAttribute on the same-named property of a MetadataType class, and finally
 * from the member name. Resource-backed labels are looked up through a ResourceManager in the
 * current culture.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Text;

namespace selvovan.ViewModel.Extensions;

public static class LambdaExpressionErweiterungen
{
  public static string GetDisplayName<T>(this Expression<Func<T>> element)
  {
    return element.Body.GetDisplayName();
  }
  public static bool IsRequired<T>(this Expression<Func<T>> element)
  {
    // The lambda body must be a MemberExpression, so () => model.Email works while () =>
    // model.Email.Trim() throws InvalidCastException; inherited Required attributes also count.
    return ((MemberExpression)element.Body).Member.GetCustomAttribute(typeof(RequiredAttribute), true) != null;
  }
  public static string GetDisplayName(this Type type, string property)
  {
    // Returns an empty string when the property does not exist or has no Display attribute;
    // GetName() already returns the localized text when ResourceType is set.
    return type.GetProperty(property)?.GetCustomAttribute<DisplayAttribute>(true)?.GetName() ?? string.Empty;
  }

  public static string GetDisplayName(this Expression body)
  {
    // Throws InvalidCastException for any body that is not a plain member access.
    var localExpression = (MemberExpression)body;
    var property = localExpression.Member.GetCustomAttribute(typeof(DisplayAttribute), true) as DisplayAttribute;

    // The MetadataType class is only consulted when the member itself has no Display attribute;
    // the DeclaringType! assertion assumes the member has a declaring type.
    if (property == null
      && localExpression.Member.DeclaringType!.GetCustomAttribute(typeof(MetadataTypeAttribute), true) is MetadataTypeAttribute metadata)
    {
      var metadataProperty = metadata.MetadataClassType.GetProperties().ToList().FirstOrDefault(p => p.Name == localExpression.Member.Name);

      if (metadataProperty != null && metadataProperty.GetCustomAttribute(typeof(DisplayAttribute)) is DisplayAttribute resourceProperty)
      {
        // If the metadata attribute has no ResourceType, execution falls through with property
        // still null, so the member name is returned rather than the metadata Name.
        if (resourceProperty.ResourceType != null)
          return GetDisplayNameFromResource(resourceProperty);
      }
    }
    // Example: [Display(Name = "Email", ResourceType = typeof(R))] looks up key "Email" in R;
    // [Display(Name = "Mail")] gives "Mail"; with no attribute the member name is returned.
    return property?.ResourceType != null ? GetDisplayNameFromResource(property) : property?.Name ?? localExpression.Member.Name ?? string.Empty;
  }
  private static string? GetDisplayNameFromResource(DisplayAttribute property)
  {
    var resourceManager = new ResourceManager(property.ResourceType!);
    // Uses CurrentCulture, not CurrentUICulture, and yields null when the key is missing from the
    // resources.
    return resourceManager.GetString(property.Name!, CultureInfo.CurrentCulture);
  }
}
