// Chart functions that the HTML reports call from inline scripts. Each finds its container by
// the selector it is given and draws the CSV data it is given as a plain SVG bar chart.
(function (window, document) {
    "use strict";

    var colors = ["#4e79a7", "#f28e2b", "#e15759", "#76b7b2", "#59a14f", "#edc948",
                  "#b07aa1", "#ff9da7", "#9c755f", "#bab0ac"];
    var svgNs = "http://www.w3.org/2000/svg";

    // The CSV text may arrive HTML-encoded, since the page writes it through an HTML encoder.
    function decode(text) {
        return String(text || "")
            .replace(/&lt;/g, "<").replace(/&gt;/g, ">").replace(/&quot;/g, "\"")
            .replace(/&#39;/g, "'").replace(/&#(\d+);/g, function (m, c) { return String.fromCharCode(+c); })
            .replace(/&amp;/g, "&");
    }

    function parseLine(line) {
        var cells = [], cell = "", quoted = false;
        for (var i = 0; i < line.length; i++) {
            var c = line.charAt(i);
            if (quoted) {
                if (c === "\"" && line.charAt(i + 1) === "\"") { cell += "\""; i++; }
                else if (c === "\"") { quoted = false; }
                else { cell += c; }
            } else if (c === "\"") { quoted = true; }
            else if (c === ",") { cells.push(cell); cell = ""; }
            else { cell += c; }
        }
        cells.push(cell);
        return cells;
    }

    // Returns {header: [...], rows: [[...], ...]}; blank lines are skipped.
    function parseCsv(text) {
        var lines = decode(text).split(/\r?\n/).filter(function (l) { return l.trim().length > 0; });
        return { header: lines.length ? parseLine(lines[0]) : [], rows: lines.slice(1).map(parseLine) };
    }

    function container(selector) {
        return document.querySelector(selector) || document.body;
    }

    function element(name, attributes, parent) {
        var e = document.createElementNS(svgNs, name);
        for (var key in attributes) { e.setAttribute(key, attributes[key]); }
        if (parent) { parent.appendChild(e); }
        return e;
    }

    function title(target, text) {
        var div = document.createElement("div");
        div.className = "chartTitle";
        div.textContent = decode(text);
        target.appendChild(div);
    }

    function format(value) {
        var a = Math.abs(value);
        return a >= 1e6 ? (value / 1e6).toFixed(1) + "M" : a >= 1e3 ? (value / 1e3).toFixed(1) + "k" : (+value.toFixed(2)).toString();
    }

    // Draws stacked bars: one bar per distinct x (in order of appearance), one stack part per
    // series; positive values stack upwards, negative values downwards.
    function barChart(selector, text, rows, xOf, seriesOf, valueOf, axisLabel) {
        var target = container(selector);
        title(target, text);
        var xs = [], series = [], data = {};
        rows.forEach(function (row) {
            var x = xOf(row), s = seriesOf(row), v = parseFloat(valueOf(row));
            if (isNaN(v)) { return; }
            if (xs.indexOf(x) < 0) { xs.push(x); }
            if (series.indexOf(s) < 0) { series.push(s); }
            data[x] = data[x] || {};
            data[x][s] = (data[x][s] || 0) + v;
        });
        var max = 0, min = 0;
        xs.forEach(function (x) {
            var up = 0, down = 0;
            series.forEach(function (s) { var v = data[x][s] || 0; if (v > 0) { up += v; } else { down += v; } });
            max = Math.max(max, up); min = Math.min(min, down);
        });
        if (max === min) { max = min + 1; }
        var width = 800, height = 260, left = 60, bottom = 40, top = 10;
        var plotHeight = height - bottom - top, scale = plotHeight / (max - min);
        var zero = top + max * scale, step = xs.length ? (width - left - 10) / xs.length : 0;
        var svg = element("svg", { width: width, height: height, viewBox: "0 0 " + width + " " + height }, null);
        element("line", { x1: left, y1: zero, x2: width - 10, y2: zero, stroke: "#888" }, svg);
        [max, min].forEach(function (v) {
            var t = element("text", { x: left - 4, y: top + (max - v) * scale + 4, "text-anchor": "end", "font-size": 10 }, svg);
            t.textContent = format(v);
        });
        if (axisLabel) {
            var a = element("text", { x: 12, y: top + plotHeight / 2, "font-size": 10, transform: "rotate(-90 12 " + (top + plotHeight / 2) + ")", "text-anchor": "middle" }, svg);
            a.textContent = decode(axisLabel);
        }
        var labelEvery = Math.max(1, Math.ceil(xs.length / 24));
        xs.forEach(function (x, i) {
            var up = zero, down = zero, bx = left + i * step + step * 0.1, bw = Math.max(1, step * 0.8);
            series.forEach(function (s, si) {
                var v = data[x][s] || 0, h = Math.abs(v) * scale, y;
                if (v >= 0) { up -= h; y = up; } else { y = down; down += h; }
                var r = element("rect", { x: bx, y: y, width: bw, height: h, fill: colors[si % colors.length] }, svg);
                element("title", {}, r).textContent = x + ", " + s + ": " + v;
            });
            if (i % labelEvery === 0) {
                var t = element("text", { x: bx + bw / 2, y: height - bottom + 14, "text-anchor": "middle", "font-size": 10 }, svg);
                t.textContent = x;
            }
        });
        target.appendChild(svg);
        if (series.length > 1 || (series.length === 1 && series[0] !== "")) {
            var legend = document.createElement("div");
            legend.className = "legend";
            series.forEach(function (s, si) {
                var span = document.createElement("span"), i = document.createElement("i");
                i.style.background = colors[si % colors.length];
                span.appendChild(i);
                span.appendChild(document.createTextNode(s));
                legend.appendChild(span);
            });
            target.appendChild(legend);
        }
    }

    function currencyTitle(text, currencySymbol) {
        return currencySymbol ? decode(text) + " (" + decode(currencySymbol) + ")" : text;
    }

    // HeatMapChart(selector, label, image, keyImage, min, max): the heat map image beside its
    // colour key, with the key's scale.
    window.HeatMapChart = function (selector, label, image, keyImage, min, max) {
        var target = container(selector);
        target.className += " heatMap";
        title(target, label);
        var img = document.createElement("img");
        img.src = decode(image);
        img.alt = decode(label);
        var key = document.createElement("img");
        key.src = decode(keyImage);
        key.className = "key";
        var scale = document.createElement("span");
        scale.textContent = decode(min) + " \u2013 " + decode(max);
        target.appendChild(img);
        target.appendChild(key);
        target.appendChild(scale);
    };

    // ElectricalProductionBarChart(selector, title, csv): Month,Component,Value (or
    // Hour,Category,Value) stacked by component.
    window.ElectricalProductionBarChart = function (selector, text, csv) {
        var t = parseCsv(csv);
        barChart(selector, text, t.rows, function (r) { return r[0]; }, function (r) { return r[1]; }, function (r) { return r[2]; });
    };

    // CashFlowSummaryBarChart(selector, title, csv, currency): Category,Component,Value, one
    // bar per first column, stacked by the second.
    window.CashFlowSummaryBarChart = function (selector, text, csv, currencySymbol) {
        var t = parseCsv(csv);
        barChart(selector, currencyTitle(text, currencySymbol), t.rows, function (r) { return r[0]; },
            function (r) { return r.length > 2 ? r[1] : ""; }, function (r) { return r[r.length - 1]; });
    };

    // CashFlowBarChart(selector, title, csv, currency): Year,Category,Component,Value, one bar
    // per year, stacked by category.
    window.CashFlowBarChart = function (selector, text, csv, currencySymbol) {
        var t = parseCsv(csv);
        barChart(selector, currencyTitle(text, currencySymbol), t.rows, function (r) { return r[0]; },
            function (r) { return r[1]; }, function (r) { return r[r.length - 1]; });
    };

    // ResourceBarChart(selector, label, csv, axis): Month,Value.
    window.ResourceBarChart = function (selector, label, csv, axis) {
        var t = parseCsv(csv);
        barChart(selector, label, t.rows, function (r) { return r[0]; }, function () { return ""; },
            function (r) { return r[r.length - 1]; }, axis);
    };

    // LoadBarChart(selector, label, csv): Hour,Value.
    window.LoadBarChart = function (selector, label, csv) {
        var t = parseCsv(csv);
        barChart(selector, label, t.rows, function (r) { return r[0]; }, function () { return ""; },
            function (r) { return r[r.length - 1]; });
    };
})(window, document);
