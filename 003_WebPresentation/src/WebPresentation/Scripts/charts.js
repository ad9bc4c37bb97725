// Stand-in for the Google Charts loader and LineChart (no internet here, and a chart renderer is not rebuilt):
// google.load, google.setOnLoadCallback, google.visualization.arrayToDataTable and LineChart.draw as the admin pages
// call them; the "chart" is drawn as a table of its data.
var google = window.google || {};
google.load = function () { };
google.setOnLoadCallback = function (callback) {
    window.addEventListener('load', callback);
};
google.visualization = {
    arrayToDataTable: function (rows) {
        return rows || [];
    },
    LineChart: function (element) {
        this.draw = function (rows, options) {
            var html = '<table class="chart"><caption>' + ((options && options.title) || '') + '</caption>';
            for (var i = 0; i < rows.length; i++) {
                var cell = i === 0 ? 'th' : 'td';
                html += '<tr>';
                for (var j = 0; j < rows[i].length; j++) {
                    html += '<' + cell + '>' + String(rows[i][j]).replace(/</g, '&lt;') + '</' + cell + '>';
                }
                html += '</tr>';
            }
            element.innerHTML = html + '</table>';
        };
    }
};
