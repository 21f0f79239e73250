// WelvaNo: the one shared script of the pages (vanilla JavaScript).
var wn = {
    // POST to a controller action; data is a plain object or FormData; done gets the JSON or the HTML.
    post: function (url, data, done) {
        var body = data instanceof FormData ? data : new URLSearchParams(data || {});
        fetch(url, { method: 'POST', body: body, credentials: 'same-origin' }).then(function (r) {
            if (r.redirected && /^\/login/i.test(new URL(r.url).pathname)) { location.href = '/Login'; return; }
            var json = (r.headers.get('Content-Type') || '').indexOf('json') >= 0;
            return (json ? r.json() : r.text()).then(done);
        });
    },
    // The Base shell: POST to the page's own address and show the view that comes back.
    loadPage: function () {
        wn.post(location.pathname + location.search, {}, function (html) { wn.show(document.getElementById('page'), html); });
    },
    show: function (el, html) {
        el.innerHTML = html;
        el.querySelectorAll('script').forEach(function (old) {
            var s = document.createElement('script');
            s.text = old.text;
            old.parentNode.replaceChild(s, old);
        });
    },
    $: function (id) { return document.getElementById(id); },
    // the fields of a form as a plain object
    fields: function (form) {
        var o = {};
        new FormData(form).forEach(function (v, k) { o[k] = v; });
        return o;
    },
    // Base64 of the UTF-8 text, as SerializeHelper.ConvertBtoStr reads it
    b64: function (text) { return btoa(unescape(encodeURIComponent(text))); },
    esc: function (v) {
        return v == null ? '' : String(v).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; });
    },
    // "/Date(ms)/" from Json to yyyy-MM-dd HH:mm
    date: function (v) {
        var m = /Date\((-?\d+)\)/.exec(v || '');
        if (!m) return v || '';
        var d = new Date(+m[1]), p = function (n) { return (n < 10 ? '0' : '') + n; };
        return d.getFullYear() + '-' + p(d.getMonth() + 1) + '-' + p(d.getDate()) + ' ' + p(d.getHours()) + ':' + p(d.getMinutes());
    },
    // show a MessageModel's message; reload the page when it went well
    done: function (r) {
        alert(r.Msg || r.Statu);
        if (r.Statu === 'ok') wn.loadPage();
    },
    // rows as a table; columns are [title, function (row) -> HTML]
    table: function (el, rows, columns) {
        el.innerHTML = '<table><tr>' + columns.map(function (c) { return '<th>' + c[0] + '</th>'; }).join('') + '</tr>'
            + rows.map(function (r) { return '<tr>' + columns.map(function (c) { return '<td>' + c[1](r) + '</td>'; }).join('') + '</tr>'; }).join('')
            + '</table>' + (rows.length ? '' : '<p>没有记录</p>');
    },
    // TreeNode list as nested lists: leaves are links, or checkboxes when check is set
    tree: function (nodes, check) {
        return '<ul>' + nodes.map(function (n) {
            var url = n.attributes && n.attributes.url;
            var label = check ? '<label><input type="checkbox" value="' + n.id + '"> ' + wn.esc(n.text) + '</label>'
                : url ? '<a href="' + wn.esc(url) + '">' + wn.esc(n.text) + '</a>' : wn.esc(n.text);
            return '<li>' + label + (n.children && n.children.length ? wn.tree(n.children, check) : '') + '</li>';
        }).join('') + '</ul>';
    },
    // Excel import in three steps: download the template, upload the file, import it
    importer: function (el, templateUrl, uploadUrl, importUrl) {
        el.innerHTML = '<p>1. <a href="' + templateUrl + '">下载模板</a></p>'
            + '<p>2. <input type="file" accept=".xls,.xlsx"> <button type="button">上传</button> <span></span></p>'
            + '<p>3. <button type="button" disabled>开始导入</button> <span></span></p>';
        var buttons = el.querySelectorAll('button'), notes = el.querySelectorAll('span'), url;
        buttons[0].onclick = function () {
            var data = new FormData();
            data.append('file', el.querySelector('input').files[0]);
            wn.post(uploadUrl, data, function (r) {
                url = r.Url;
                notes[0].textContent = r.Statu === 'ok' ? '已上传' : (r.Msg || '上传失败：只接受.xls或.xlsx文件');
                buttons[1].disabled = r.Statu !== 'ok';
            });
        };
        buttons[1].onclick = function () {
            wn.post(importUrl, { url: url }, function (r) {
                buttons[1].disabled = true;
                notes[1].textContent = r.Msg + (r.Data ? ' ' + JSON.stringify(r.Data) : '');
            });
        };
    },
    // wage rows with one column per pay item; extra columns go first
    wageTable: function (el, rows, items, extra) {
        var columns = (extra || []).concat([['年', function (r) { return r.WageYear; }], ['月', function (r) { return r.WageMonth; }]])
            .concat(items.map(function (i) { return [wn.esc(i.Translation), function (r) { return r[i.WagePro] == null ? '' : r[i.WagePro]; }]; }))
            .concat([['备注', function (r) { return wn.esc(r.Wmark); }]]);
        wn.table(el, rows, columns);
    }
};
