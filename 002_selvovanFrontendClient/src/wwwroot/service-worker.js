// Service worker of the app. It imports the build's asset manifest, whose version changes with
// every build, so the browser installs a new version that the page can notice.
self.importScripts('./service-worker-assets.js');
self.addEventListener('install', () => { });
