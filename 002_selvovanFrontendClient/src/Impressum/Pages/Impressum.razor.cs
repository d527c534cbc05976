using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Resources;

namespace selvovan.Frontend.Client.Impressum.Pages;

/// <summary>
/// The literal Impressum segment matches the fallback the help page links to when no fixed
/// navigation item with code impressum is found. A route supplied by such an item reaches this page
/// only if it is also Impressum. Unlike the help page, this class carries no Authorize attribute of
/// its own.
/// </summary>
[Route("/{PathRoute}/Impressum")]
public class Impressum : PathPageBase
{
    /// <summary>
    /// Sequence numbers run from 0 to 8 as fixed literals. The header takes 0 to 7, and the entire
    /// body is the single frame 8, so Blazor compares the body as one markup string between renders
    /// instead of element by element.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The header is opened as a component so its parameters can be attached before it is
        // closed. The parameter names are plain strings and must match HeaderComponent's parameter
        // properties by name; a name it does not declare makes Blazor throw when parameters are
        // set.
        builder.OpenComponent<HeaderComponent>(0);
        // The same header parameters are passed on the help page, so only the title key differs
        // between the two pages.
        builder.AddComponentParameter(1, "PageTitle", Localizer["Impressum"].Value);
        builder.AddComponentParameter(2, "HeaderNavigationItems", ParameterState.HeaderNavigationItems);
        builder.AddComponentParameter(3, "PathInformation", ParameterState.PathInformation);
        // The child content is a RenderFragment rendered inside the header component. Here it adds
        // only the stylesheet link from CssHref, without the meta tag component the help page
        // includes.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(5, "link");
            childBuilder.AddAttribute(6, "href", CssHref);
            childBuilder.AddAttribute(7, "rel", "stylesheet");
            childBuilder.CloseElement();
        }));
        // Closing the header component ends its parameter list, so the markup that follows renders
        // as a sibling after the header rather than as part of it.
        builder.CloseComponent();

        // AddMarkupContent inserts the string as raw HTML without encoding, so its tags and links
        // take effect as written, and any text added here must be valid markup. The raw string
        // literal strips the indentation of its closing quotes from every line, so each content
        // line must be indented at least that far or the file will not compile. Unlike the help
        // page, where the article is built with OpenElement, the article element is opened and
        // closed inside this string.
        builder.AddMarkupContent(8, """
            <article class="content"><h2>Impressum</h2>
                <p><strong> Beispiel Projekte GmbH</strong><br>
                    Musterweg 1<br>
                    3000 Musterstadt<br></p>
                UID CHE-000.000.000<br>
                MwSt. CHE-000.000.000-MWST<br>
                <p><strong>Hans Beispiel</strong><br>
                    kontakt@beispiel-projekte.example<br>
                    +41 00 000 00 00
                </p>
                <h2>Bildrechte</h2>
                <ul><li>Beispiel Projekte GmbH, Musterstadt</li>
                    <li>Peter Beispiel, Musterstadt</li>
                    <li>Anna Muster, Musterstadt</li>
                    <li>Lisa Beispiel, Musterdorf</li>
                    <li>Regionalmuseum Musterdorf</li>
                    <li>Einwohnergemeinde Musterdorf</li>
                    <li>SBB Historic</li>
                    <li>Beispiel-Stiftung Musterstadt</li>
                    <li>Archäologischer Dienst des Kantons Bern</li>
                    <li>Denkmalpflege Kantons Bern</li></ul>
                <h2>Datenschutz</h2>
                <h3>Wichtige rechtliche Hinweise</h3>
                <p>
                    Personen, welche den digitalen Service Beispielpfad.example nutzen, erklären sich mit den nachstehenden Bedingungen einverstanden.
                    Für Beispiel Projekte GmbH ist der Schutz Ihrer persönlichen Daten sehr wichtig.
                    Wir verarbeiten Ihre persönlichen Daten nur in Übereinstimmung mit dem geltenden schweizerischen Datenschutzgesetz (DSG),
                    sowie der EU-Datenschutz-Grundverordnung (DSGVO). Die Daten werden streng vertraulich behandelt und weder an Dritte verkauft noch anderweitig weitergegeben.
                    Der folgende Überblick informiert über die Art, den Umfang, die Zwecke der Erhebung, sowie über die Verwendung von personenbezogenen Daten bei einem Besuch unserer Webapp.

                </p>
                <h3>Copyright und Markenrechte</h3>
                <p>
                    Die auf unserer Webseite enthaltenen Informationen werden der Öffentlichkeit zugänglich gemacht. Durch das Herunterladen oder Kopieren von Inhalten,
                    Bildern, Fotos oder anderen Dateien werden keinerlei Rechte bezüglich der Inhalte übertragen. Der gesamte Inhalt von Beispielpfad.example ist urheberrechtlich geschützt.
                    Alle Rechte gehören der Beispiel Projekte GmbH oder Dritten. Für die Reproduktion jeglicher Elemente ist die schriftliche Zustimmung der Urheberrechtsträger im Voraus einzuholen.
                </p>

                <h3>Keine Gewährleistung</h3>
                <p>
                    Beispiel Projekte GmbH übernimmt keine Verantwortung und gibt keine Garantie dafür ab, dass die Funktionen auf den Websites und Apps vom Beispielpfad.example
                    nicht unterbrochen werden oder dass der jeweilige Server frei von Viren oder anderen schädlichen Bestandteilen ist. Wir können nicht garantieren,
                    dass diese Daten jederzeit vollumfänglich auf dem aktuellen Stand sind. Angaben wurden sorgfältig geprüft.
                    Die Beispiel Projekte GmbH oder die Autoren können nicht dafür haftbar gemacht werden.
                </p>
                <h3>Haftungsbeschränkung</h3>
                <p>
                    Mit der Nutzung der Webapp wird kein Vertragsverhältnis zwischen Beispiel Projekte GmbH und dem Benutzer der Website eingegangen.
                    Die Beispiel Projekte GmbH haftet nicht für grobfahrlässig oder vorsätzlich verursachte Schäden. Die Beispiel Projekte GmbH haftet nicht für entgangenen Gewinn,
                    Datenverluste oder sonstige direkte, indirekte oder Folgeschäden, die sich aus dem Zugriff auf Elemente der Website oder deren Benutzung bzw. die Unmöglichkeit,
                    auf diese zuzugreifen oder diese zu benutzen oder aus Verknüpfung mit anderen Websites oder aus technischen Störungen ergeben.
                </p>
                <h3>Technische Tracking- und Analysedaten</h3>
                <p>
                    Ein Besuch unserer Webseite ist ohne Angaben zu Ihrer Person möglich. Es werden keinerlei persönliche Daten gespeichert.
                    Zur Seitenoptimierung und zu Statistikzwecken erheben wir so genannte Trackingdaten, die Auskunft über das Nutzungsverhalten von Usern geben.
                    Solche Trackingdaten, wie wir sie für Google Analytics erheben, lassen keinen Rückschluss auf einzelne User zu. Es sind aufgrund dieser Daten keine Personen bestimmbar.
                </p>
                <p>
                    Folgende Daten werden während einer laufenden Verbindung zur Kommunikation zwischen Ihrem Internetbrowser und unserem Webserver aufgezeichnet:
                </p>
                <ul><li>Datum und Uhrzeit der Anforderung</li>
                    <li>Name der angeforderten Datei</li>
                    <li>Seite, von der aus die Datei angefordert wurde</li>
                    <li>Zugriffsstatus (Datei übertragen, Datei nicht gefunden, etc.)</li>
                    <li>verwendeter Webbrowser und verwendetes Betriebssystem</li>
                    <li>vollständige IP-Adresse des anfordernden Rechners</li>
                    <li>übertragene Datenmenge</li></ul>
                <p>
                    Wir speichern in diesem Zusammenhang keinerlei persönliche Daten.
                    Um unsere Angebote zu verbessern, werten wir lediglich statistische Daten aus, die keinen Rückschluss auf Ihre Person erlauben.
                </p>
                <p>
                    Die Speicherung der Daten erfolgt aus Sicherheitsgründen. Ein Rückschluss auf einzelne Personen ist uns anhand dieser Daten nicht möglich.
                    Die Daten werden lediglich überprüft, wenn konkrete Anhaltspunkte für eine rechtswidrige Nutzung vorliegen.
                </p>
                <p>
                    Wir können die Videos der Plattform "Vimeo” des Anbieters Vimeo Inc., Attention: Legal Department, 555 West 18th Street New York, New York 10011, USA, einbinden.
                    Datenschutzerklärung: <a href="https://vimeo.com/privacy">https://vimeo.com/privacy</a>. Wir weisen darauf hin, dass Vimeo Google Analytics einsetzen kann und verweisen hierzu auf die
                    Datenschutzerklärung (https://policies.google.com/privacy) sowie Opt-Out-Möglichkeiten für Google-Analytics (<a href="http://tools.google.com/dlpage/gaoptout?hl=de">http://tools.google.com/dlpage/gaoptout?hl=de</a>)
                    oder die Einstellungen von Google für die Datennutzung zu Marketingzwecken (<a href="https://adssettings.google.com/">https://adssettings.google.com/</a>).
                </p>
                <h3>Cookies</h3>
                <p>
                    Cookies sind kleine Datenelemente, die eine Website an den Browser senden kann. Sie dienen dazu, unser Angebot nutzerfreundlicher,
                    effektiver und sicherer zu machen. Sie können Ihren Browser so einstellen, dass Sie jeweils vorgängig über die Speicherung von Cookies informiert
                    und einzeln über deren Annahme entscheiden können oder dass die Speicherung von Cookies generell verhindert wird. Wir weisen Sie jedoch darauf hin,
                    dass Sie in diesem Fall gegebenenfalls nicht sämtliche Funktionen dieser Webseite vollumfänglich nutzen können.
                    Das Nichtakzeptieren eines Cookie bewirkt jedoch, dass keine persönlichen Accounts erstellt werden können.
                </p>
                <h3>Disclaimer</h3>
                <p>
                    Obwohl wir mit aller Sorgfalt auf die Richtigkeit der veröffentlichten Informationen achten, können wir hinsichtlich der inhaltlichen Richtigkeit,
                    Genauigkeit, Aktualität, Zuverlässigkeit und Vollständigkeit dieser Informationen keine Gewährleistung übernehmen.
                </p>
                <p>
                    Wir behalten uns ausdrücklich vor, jederzeit Inhalte ohne Ankündigung ganz oder teilweise zu ändern, zu löschen oder zeitweise nicht zu veröffentlichen.
                </p>
                <p>
                    Haftungsansprüche gegen uns wegen Schäden materieller oder immaterieller Art, welche aus dem Zugriff oder der Nutzung bzw. Nichtnutzung der veröffentlichten Informationen,
                    durch Missbrauch der Verbindung oder durch technische Störungen entstanden sind, werden – soweit gesetzlich erlaubt – ausgeschlossen.
                </p>
                <p>
                    Verweise und Verknüpfungen auf Webseiten Dritter liegen ausserhalb unseres Verantwortungsbereichs. Informationen und Dienstleistungen von verknüpften Webseiten liegen vollumfänglich
                    in der Verantwortung des jeweiligen Dritten. Wir lehnen jegliche Verantwortung für solche Webseiten ab.
                </p></article>
            """);
    }
}
