using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using selvovan.Frontend.Client.Shared.Extensions;
using Serilog;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace selvovan.Frontend.Client.Shared.Authentication;

/// <summary>
/// Authentication State Provider innerhalb einer ASP.Net-Web-Applikation mit separiertem Router (Project-Route-Plates)
///     > AuthenticationState besteht aus einem ClaimsPrincipal aufgrund der Identitätsklasse Application User
/// </summary>
public class ProjectRouteAuthenticationStateProvider : AuthenticationStateProvider, IDisposable
{
    /// <summary>
    /// Zeitraum der Aufbewahrung des Authentifzierungsstatus
    /// </summary>
    static readonly TimeSpan UserCacheRefreshInterval = TimeSpan.FromSeconds(60);
    /// <summary>
    /// Http Client
    /// </summary>
    private readonly HttpClient client;
    /// <summary>
    /// Abrufen der Seiteninformationen
    /// </summary>
    private readonly NavigationManager navigationManager;
    /// <summary>
    /// Benutzer der besuchenden Instanz
    /// </summary>
    private readonly DeviceDTO device;
    /// <summary>
    /// Abrufen des Komponentenstatus im Serialisierten Zustand
    /// </summary>
    private readonly PersistentComponentState persistentComponentState;
    /// <summary>
    /// Letzte Benutzerabfrage
    /// </summary>
    private DateTimeOffset userLastCheck = DateTimeOffset.FromUnixTimeSeconds(0);
    /// <summary>
    /// Zwischenspeicherung des ClaimsPrincipal´s
    /// </summary>
    private ClaimsPrincipal cachedUser = new ClaimsPrincipal(new ClaimsIdentity());
    /// <summary>
    /// Zeitgeber der periodischen Überprüfung des Anmeldestatus
    /// </summary>
    private Timer? userRefreshTimer;

    /// <summary>
    /// Claimsspeicher
    /// </summary>
    /// <param name="client"></param>
    /// <param name="navigationManager"></param>
    /// <param name="device"></param>
    /// <param name="persistentComponentState"></param>
    public ProjectRouteAuthenticationStateProvider(
        HttpClient client,
        NavigationManager navigationManager,
        DeviceDTO device,
        PersistentComponentState persistentComponentState)
    {
        this.client = client;
        this.navigationManager = navigationManager;
        this.device = device;
        this.persistentComponentState = persistentComponentState;
    }

    /// <summary>
    /// Abrufen des Benutzerstatus
    /// </summary>
    /// <returns></returns>
    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        Log.Debug("Client: AuthenticationState wird abgerufen");

        // Abfrage des Authenifizierungsstatuses
        ClaimsPrincipal user = await this.GetUser();

        // Aktualisierung des AuthenticationState
        AuthenticationState state = new AuthenticationState(user);

        // Only an authenticated user starts the periodic recheck; anonymous results are returned
        // without one. The first such call creates the timer, later calls keep it.
        if (user.Identity != null && user.Identity.IsAuthenticated && this.userRefreshTimer == null)
        {
            Log.Debug("Starten des Backround Job für Auth State");

            // Überprüfung des Anmeldestatus alle 60 Sekunden vornehmen
            this.userRefreshTimer = new Timer(async _ => await this.UpdateUserAsync(), null, UserCacheRefreshInterval, UserCacheRefreshInterval);
        }

        return state;
    }

    /// <summary>
    /// Überprüfung und Synchronisation des Auth States
    /// </summary>
    /// <returns></returns>
    private async Task UpdateUserAsync()
    {
        Log.Debug("Client: Aktualisieren der User Debug für Authentication State");

        // Bypasses the cache so the recheck always asks the state or server again, even within the
        // 60-second window.
        ClaimsPrincipal user = await this.GetUser(useCache: false);
        // A null Identity does not log here, because the comparison with false is not true for
        // null.
        if (user.Identity?.IsAuthenticated == false)
        {
            Log.Debug("Benutzer wurde ausgeloggt");
        }

        // Subscribers are notified on every tick, whether or not the user changed, including when
        // they drop to anonymous.
        NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(user)));
    }

    /// <summary>
    /// Aufruf des Servers um die Claims zu beziehen. Jede Anfrage stellt einen Impact dar.
    /// </summary>
    /// <param name="useCache"></param>
    /// <returns></returns>
    private async ValueTask<ClaimsPrincipal> GetUser(bool useCache = true)
    {
        DateTimeOffset now = DateTimeOffset.Now;

        // Cache hit only while fewer than 60 seconds have passed since the last fetch; because
        // userLastCheck starts at the Unix epoch, the first call always fetches.
        if (useCache && now < this.userLastCheck + UserCacheRefreshInterval)
        {
            Log.Debug("Taking user from cache");

            return this.cachedUser;
        }

        Log.Debug("Fetching user");
        // The timestamp is taken before the await, so the 60-second window counts from the start
        // of the fetch, not its end.
        this.cachedUser = await this.FetchUser();
        this.userLastCheck = now;

        return this.cachedUser;
    }

    /// <summary>
    /// Benutzerstatus wird aufgrund vager Weiterleitung unterscheiden
    /// </summary>
    /// <returns></returns>
    private async Task<ClaimsPrincipal> FetchUser()
    {
        try
        {
            // The name and role claim types are set here so that Identity.Name and IsInRole read
            // ClaimTypes.Name and ClaimTypes.Role; a non-null authentication type makes
            // IsAuthenticated true.
            ClaimsIdentity user = new ClaimsIdentity("ProjectRouteAuthenticationStateProvider", ClaimTypes.Name, ClaimTypes.Role);

            // Ob sich der Client sich in der Umgebung eines Host oder WebAssembly befindet, holen wir die Benutzerdaten
            // nacheinander aus dem lokalen Status und ggf. aus dem Backend.
            List<ClaimRecord>? claims = this.GetClaimsFromState();
            // Persisted state is tried first and the server only when nothing was persisted; an
            // empty persisted list still counts as found and skips the server.
            if (claims == null)
            {
                claims = await this.GetClaimsFromServer();
            }

            if (claims != null)
            {
                foreach (ClaimRecord claim in claims)
                {
                    // Value is an object and is turned into its string form; after JSON
                    // deserialization this is the JsonElement's text.
                    user.AddClaim(new Claim(claim.Type, claim.Value.ToString()!));
                }
            }

            Log.Debug("Berechtigungen {@Claims} von Host aufbereitet und übernommen.", claims);



            // Without any claim from either source the visitor stays anonymous.
            return claims is { Count: > 0 } ? new ClaimsPrincipal(user) : new ClaimsPrincipal(new ClaimsIdentity());
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Fehler beim Abrufen der Zugriff BaseUrl: {BaseUrl}", this.client.BaseAddress);
        }

        // Any exception yields an anonymous principal with no authentication type, so callers see
        // a signed-out user instead of an error.
        return new ClaimsPrincipal(new ClaimsIdentity());
    }

    /// <summary>
    /// Wenn sich der Nutzer in der Webanwendung befindet, können
    /// die Claims aus dem PersistentComponentState ausgelesen werden.
    /// </summary>
    /// <returns></returns>
    private List<ClaimRecord>? GetClaimsFromState()
    {
        Log.Debug("Client: Claims von PersistentComponentState holen");

        // TryTakeFromJson removes the entry, so persisted claims are used at most once; later
        // fetches go to the server.
        if (this.persistentComponentState.TryTakeFromJson("Claims", out List<ClaimRecord>? claims))
        {
            Log.Debug("Client: Claims aus PersistentComponentState gefunden");

            return claims;
        }

        return null;
    }

    /// <summary>
    /// Ist die Browsersitzung noch nicht geöffnet kann der Serveraufruf notwendig werden wenn kein
    /// PersistentComponentState mehr vorhanden und der Browser neu geladen wird. Das passiert immer
    /// wenn zwischen Post und get wechsel
    /// </summary>
    /// <returns></returns>
    private async Task<List<ClaimRecord>?> GetClaimsFromServer()
    {
        Log.Debug("Client: Claims von Server holen");

        string pathRoute = string.Empty;

        Uri uri = this.navigationManager.ToAbsoluteUri(this.navigationManager.Uri);
        if (uri.Segments.Length > 1)
        {
            pathRoute = Uri.UnescapeDataString(uri.Segments[1].Trim('/'));
        }

        Log.Debug("Aufruf der UserIdentity mit {PathRoute} und {InstanceId}", pathRoute, this.device.InstanceId);

        // The path route comes from the address and is escaped as one query value.
        return await this.client.GetFromJsonHandledAsync<List<ClaimRecord>>($"/api/Account/UserIdentity?pathRoute={Uri.EscapeDataString(pathRoute)}&cultureCode={this.device.CultureCode}&instanceId={this.device.InstanceId}", true);
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
        // The injected HttpClient is disposed together with this provider.
        this.userRefreshTimer?.Dispose();
        this.client.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// ClaimsRecord als Ersatzrepräsentation für die Claims-Klasse
    /// </summary>
    public record ClaimRecord
    {
        /// <summary>
        /// Explicit constructor and Deconstruct give positional-record-style usage while keeping
        /// Value as a loosely typed object for JSON.
        /// </summary>
        public ClaimRecord(string Type, object Value)
        {
            this.Type = Type;
            this.Value = Value;
        }

        public string Type { get; init; }

        public object Value { get; init; }


        public void Deconstruct(out string Type, out object Value)
        {
            Type = this.Type;
            Value = this.Value;
        }
    }

}
