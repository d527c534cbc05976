// Functions that the C# code calls through JS interop, and the overview-map element.

// Clears the browser caches, drops the service worker and loads the app again.
async function clearServiceWorkerCacheAndReload() {
    for (const key of await caches.keys()) {
        await caches.delete(key);
    }
    const registration = await navigator.serviceWorker?.getRegistration();
    await registration?.unregister();
    location.reload();
}

// The page that may open other pages in its swipe dialog; page content calls openSwipePage(id).
let blazorReferenz = null;
let blazorMethod = null;

function setBlazorReferenz(dotNetRef, methodName) {
    blazorReferenz = dotNetRef;
    blazorMethod = methodName;
}

function openSwipePage(pageId) {
    return blazorReferenz?.invokeMethodAsync(blazorMethod, pageId);
}

function scrollElementToTop(className) {
    for (const element of document.getElementsByClassName(className)) {
        element.scrollTop = 0;
    }
}

function getViewportHeight() {
    return window.innerHeight;
}

// Calls back when a new service worker version is installed while an older one controls the page.
async function registerForUpdateAvailableNotification(dotNetRef, methodName) {
    const registration = await navigator.serviceWorker?.getRegistration();
    if (!registration) {
        return;
    }
    const notify = worker => worker.addEventListener('statechange', () => {
        if (worker.state === 'installed' && navigator.serviceWorker.controller) {
            dotNetRef.invokeMethodAsync(methodName);
        }
    });
    if (registration.installing) {
        notify(registration.installing);
    }
    registration.addEventListener('updatefound', () => notify(registration.installing));
}

// Draws the overview picture of a path with its spaces; a space opens its page or follows its link.
customElements.define('overview-map', class extends HTMLElement {
    async connectedCallback() {
        const response = await fetch('/api/Path/GetStaticMap/' + encodeURIComponent(this.getAttribute('path')));
        if (!response.ok) {
            return;
        }
        const map = await response.json();
        const picture = document.createElement('div');
        picture.className = 'overview-map-picture';
        picture.innerHTML = `<img src="/File/${map.fileId}" width="${map.fileWidth}" height="${map.fileHeight}" alt="">`;
        for (const space of map.spaces ?? []) {
            const icon = document.createElement('img');
            icon.className = 'overview-space';
            icon.src = '/File/' + space.iconId;
            icon.title = icon.alt = space.name ?? '';
            icon.style.left = 100 * space.placementX / map.fileWidth + '%';
            icon.style.top = 100 * space.placementY / map.fileHeight + '%';
            icon.style.width = 100 * space.iconWidth / map.fileWidth + '%';
            icon.style.height = 100 * space.iconHeight / map.fileHeight + '%';
            icon.addEventListener('click', () => space.pageId ? openSwipePage(space.pageId) : location.href = space.link);
            picture.appendChild(icon);
        }
        this.replaceChildren(picture);
    }
});
