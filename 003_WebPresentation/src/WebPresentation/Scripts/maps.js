// Stand-in for the Google Maps JavaScript API (no internet here, and a map renderer is not rebuilt):
// google.maps.LatLng, Map and Marker as RealtyDetail's InitializeMap() calls them; the "map" shows the position as text.
var google = window.google || {};
google.maps = {
    LatLng: function (lat, lng) {
        this.lat = function () { return Number(lat); };
        this.lng = function () { return Number(lng); };
    },
    Map: function (element, options) {
        this.element = element;
        element.innerHTML = 'Mapa: ' + options.center.lat() + ' N, ' + options.center.lng() + ' E (přiblížení ' + options.zoom + ')';
    },
    Marker: function (options) {
        var marker = document.createElement('div');
        marker.className = 'marker';
        marker.textContent = 'Značka: ' + options.title + ' [' + options.position.lat() + ', ' + options.position.lng() + ']';
        options.map.element.appendChild(marker);
    }
};
