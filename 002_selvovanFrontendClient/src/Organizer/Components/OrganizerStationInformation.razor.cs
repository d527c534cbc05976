/*
 * Renders the detail block for one organizer station. The block holds its description, an optional
 * station number, a size group with length, width and area, and one group per equipment category
 * listing each equipment with a localized yes and its specification. Address lines and a phone
 * link follow. The station arrives as a parameter, and when it is null nothing is rendered. Two
 * iterator helpers derive the category groups and their members from the station's equipment list,
 * and BuildRenderTree walks them as nested loops.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using selvovan.ViewModel.Organizer;
using selvovan.ViewModel.Resources;

namespace selvovan.Frontend.Client.Organizer.Components;

public class OrganizerStationInformation : ComponentBase
{
    [Inject]
    public IStringLocalizer<LocalizationResource> Localizer { get; set; } = default!;

    [Parameter]
    public OrganizerStationViewModel OrganizerStation { get; set; } = default!;

    /// <summary>
    /// Formats with two decimals and the current culture's separators, then appends the suffix with
    /// no space; under en-US, 1234.5 with "m" gives "1,234.50m". A null size gives "-" without any
    /// suffix.
    /// </summary>
    private string FormatSize(decimal? size, string suffix = "m")
    {
        if (size != null)
        {
            return size.Value.ToString("N2", System.Globalization.CultureInfo.CurrentCulture) + suffix;
        }
        return "-";
    }

    /// <summary>
    /// Yields each distinct category once, in order of first appearance in Equipments, because
    /// DistinctBy keeps the first equipment per key. A null category, if present, is yielded once
    /// as null despite the null-forgiving operator.
    /// </summary>
    IEnumerable<string> EquipmentCategories()
    {
        if(OrganizerStation is null)
            yield break;

        var equipmentCategories = OrganizerStation.Equipments.DistinctBy(e => e.Categorie);

        foreach (var equipmentCategorie in equipmentCategories)
        {
            yield return equipmentCategorie.Categorie!;
        }
    }

    /// <summary>
    /// Filters Equipments by equality with the given category and keeps list order. Because it
    /// rescans the whole list for each category, rendering walks the equipment list once per
    /// category.
    /// </summary>
    IEnumerable<EquipmentViewModel> EquipmentsInCategorie(string categorie)
    {
        if (OrganizerStation is null)
            yield break;

        var equipments = OrganizerStation.Equipments.Where(e => e.Categorie == categorie);

        foreach (var equipment in equipments)
        {
            yield return equipment;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The parameter is declared non-null, but a null station renders nothing here, and both
        // helpers also yield nothing for it.
        if (OrganizerStation is null)
            return;

        // The cast to MarkupString makes Blazor insert the description as HTML markup rather than
        // as encoded text.
        builder.AddContent(0, (MarkupString)OrganizerStation.Description);

        if (OrganizerStation.Number != null)
        {
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "class", "station-number");
            builder.AddContent(3, OrganizerStation.Number);
            builder.CloseElement();
        }

        // This div stays open across the size group and all category groups. It and the inner
        // categories div are closed only after the category loop.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "organizer-information");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "organizer-info-title");
        builder.OpenElement(8, "p");
        builder.AddAttribute(9, "class", "organizer-text");
        builder.AddMarkupContent(10, "<img class=\"organizer-icon\" src=\"/selvovan/icons/Selvovan_organizer-icon.svg\" alt>\n");
        builder.AddContent(11, Localizer["OranizerInformation"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "organizer-categories");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "organizer-categorie");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "equipment-categorie");
        builder.AddContent(18, Localizer["Size"].Value);
        builder.CloseElement();
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "organizer-equipments");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "equipment");
        builder.OpenElement(23, "span");
        builder.AddAttribute(24, "class", "equipment-title");
        builder.AddContent(25, Localizer["Length"].Value);
        builder.AddContent(26, ":");
        builder.CloseElement();
        builder.AddMarkupContent(27, " ");
        builder.OpenElement(28, "span");
        builder.AddAttribute(29, "class", "equipment-text");
        // Length and width use the m suffix and space uses m²; each goes through FormatSize, so a
        // missing value shows as a dash.
        builder.AddContent(30, FormatSize(OrganizerStation.Length, "m"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "equipment");
        builder.OpenElement(33, "span");
        builder.AddAttribute(34, "class", "equipment-title");
        builder.AddContent(35, Localizer["Width"].Value);
        builder.AddContent(36, ":");
        builder.CloseElement();
        builder.AddMarkupContent(37, " ");
        builder.OpenElement(38, "span");
        builder.AddAttribute(39, "class", "equipment-text");
        builder.AddContent(40, FormatSize(OrganizerStation.Width, "m"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "equipment");
        builder.OpenElement(43, "span");
        builder.AddAttribute(44, "class", "equipment-title");
        builder.AddContent(45, Localizer["Space"].Value);
        builder.AddContent(46, ":");
        builder.CloseElement();
        builder.AddMarkupContent(47, " ");
        builder.OpenElement(48, "span");
        builder.AddAttribute(49, "class", "equipment-text");
        builder.AddContent(50, FormatSize(OrganizerStation.Space, "m²"));
        builder.CloseElement();
        builder.CloseElement();

        // These close the equipments div and the size group, leaving the categories div open for
        // the equipment groups that follow.
        builder.CloseElement();
        builder.CloseElement();

        // Sequence numbers inside the loops repeat for every category and equipment. Blazor
        // matches these repeated frames by position, so reordering categories or equipments
        // between renders updates the existing frames in place.
        foreach (var categorie in EquipmentCategories())
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "organizer-categorie");
            builder.OpenElement(53, "span");
            builder.AddAttribute(54, "class", "equipment-categorie");
            builder.AddContent(55, categorie);
            builder.CloseElement();
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "organizer-equipments");

            foreach (var equipment in EquipmentsInCategorie(categorie))
            {
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "equipment");
                builder.OpenElement(60, "span");
                builder.AddAttribute(61, "class", "equipment-title");
                builder.AddContent(62, equipment.Name);
                builder.AddContent(63, ":");
                builder.CloseElement();
                builder.AddMarkupContent(64, " ");
                builder.OpenElement(65, "span");
                builder.AddAttribute(66, "class", "equipment-text");
                // Every listed equipment shows the localized yes text; equipment absent from the
                // list produces no row at all rather than a no.
                builder.AddContent(67, Localizer["Yes"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(68, " ");
                builder.OpenElement(69, "span");
                builder.AddAttribute(70, "class", "equipment-specification");
                builder.AddContent(71, equipment.Spezification);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "station-adresse");
        if (OrganizerStation.OrganisationName != null)
        {
            builder.OpenElement(74, "div");
            builder.AddContent(75, OrganizerStation.OrganisationName);
            builder.CloseElement();
        }
        // The first name gates the whole name line. A first name with a null last name shows the
        // first name followed by a space, and a last name alone shows no name line.
        if (OrganizerStation.Firstname != null)
        {
            builder.OpenElement(76, "div");
            builder.AddContent(77, OrganizerStation.Firstname);
            builder.AddContent(78, " ");
            builder.AddContent(79, OrganizerStation.Lastname);
            builder.CloseElement();
        }
        // Location gates both the street line and the zip-and-location line, so street and zip
        // code never appear without a location.
        if (OrganizerStation.Location != null)
        {
            builder.OpenElement(80, "div");
            builder.AddContent(81, OrganizerStation.Street);
            builder.CloseElement();
            builder.OpenElement(82, "div");
            builder.AddContent(83, OrganizerStation.ZipCode);
            builder.AddContent(84, " ");
            builder.AddContent(85, OrganizerStation.Location);
            builder.CloseElement();
        }
        builder.CloseElement();

        if (OrganizerStation.Phone != null)
        {
            builder.OpenElement(86, "a");
            // The phone string goes into the tel: link unchanged, so its spacing and format are
            // exactly what the view model holds.
            builder.AddAttribute(87, "href", "tel:" + OrganizerStation.Phone);
            builder.AddContent(88, OrganizerStation.Phone);
            builder.CloseElement();
        }
    }
}
