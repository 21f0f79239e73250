// WelvaNo: the one shared script of the pages (vanilla JavaScript).
var wn = {
    // POST to a controller action; data is a plain object or FormData; done gets the JSON or the HTML.
    post: (url, data, done) => {
        var body = data instanceof FormData ? data : new URLSearchParams(data || {});
        fetch(url, { method: 'POST', body: body, credentials: 'same-origin' }).then(r => {
            if (r.redirected && /^\/login/i.test(new URL(r.url).pathname)) { location.href = '/Login'; return; }
            var json = (r.headers.get('Content-Type') || '').indexOf('json') >= 0;
            return (json ? r.json() : r.text()).then(done);
        });
    },
    // The Base shell: POST to the page's own address and show the view that comes back.
    loadPage: () => wn.post(location.pathname + location.search, {}, html => wn.show(wn.$('page'), html)),
    show: (el, html) => {
        el.innerHTML = html;
        el.querySelectorAll('script').forEach(old => {
            var s = document.createElement('script');
            s.text = old.text;
            old.parentNode.replaceChild(s, old);
        });
    },
    $: id => document.getElementById(id),
    // the fields of a form as a plain object, and a row's values put into a form's fields of the same names
    fields: form => {
        var o = {};
        new FormData(form).forEach((v, k) => { o[k] = v; });
        return o;
    },
    fill: (form, row) => {
        Array.from(form.elements).forEach(e => { if (e.name in row) e.value = /Date\(/.test(row[e.name]) ? wn.date(row[e.name]) : row[e.name] == null ? '' : row[e.name]; });
    },
    // Base64 of the UTF-8 text, as SerializeHelper.ConvertBtoStr reads it
    b64: text => btoa(unescape(encodeURIComponent(text))),
    esc: v => v == null ? '' : String(v).replace(/[&<>"']/g, c => '&#' + c.charCodeAt(0) + ';'),
    // "/Date(ms)/" from Json to yyyy-MM-dd HH:mm:ss
    date: v => {
        var m = /Date\((-?\d+)\)/.exec(v || ''), p = n => (n < 10 ? '0' : '') + n;
        if (!m) return v || '';
        var d = new Date(+m[1]);
        return d.getFullYear() + '-' + p(d.getMonth() + 1) + '-' + p(d.getDate()) + ' ' + p(d.getHours()) + ':' + p(d.getMinutes()) + ':' + p(d.getSeconds());
    },
    // show a MessageModel's message; reload the page when it went well
    done: r => {
        alert(r.Msg || r.Statu);
        if (r.Statu === 'ok') wn.loadPage();
    },
    // rows as a table; columns are [title, (row, index) => HTML]
    table: (el, rows, columns) => {
        el.innerHTML = '<table><tr>' + columns.map(c => '<th>' + c[0] + '</th>').join('') + '</tr>'
            + rows.map((r, i) => '<tr>' + columns.map(c => '<td>' + c[1](r, i) + '</td>').join('') + '</tr>').join('')
            + '</table>' + (rows.length ? '' : '<p>没有记录</p>');
    },
    // checked boxes' values under an element
    checked: el => Array.from(el.querySelectorAll('input[type=checkbox][value]:checked')).map(c => c.value),
    // TreeNode list as nested lists: leaves are links, or checkboxes when check is set
    tree: (nodes, check) => '<ul>' + nodes.map(n => {
        var url = n.attributes && n.attributes.url;
        var label = check ? '<label><input type="checkbox" value="' + n.id + '"> ' + wn.esc(n.text) + '</label>'
            : url ? '<a href="' + wn.esc(url) + '">' + wn.esc(n.text) + '</a>' : wn.esc(n.text);
        return '<li>' + label + (n.children && n.children.length ? wn.tree(n.children, check) : '') + '</li>';
    }).join('') + '</ul>',
    // Excel import in three steps: download the template, upload the file, import it
    importer: (el, templateUrl, uploadUrl, importUrl) => {
        el.innerHTML = '<p>1. <a href="' + templateUrl + '">下载模板</a></p>'
            + '<p>2. <input type="file" accept=".xls,.xlsx"> <button type="button">上传</button> <span></span></p>'
            + '<p>3. <button type="button" disabled>开始导入</button> <span></span></p>';
        var buttons = el.querySelectorAll('button'), notes = el.querySelectorAll('span'), url;
        buttons[0].onclick = () => {
            var data = new FormData();
            data.append('file', el.querySelector('input').files[0]);
            wn.post(uploadUrl, data, r => {
                url = r.Url;
                notes[0].textContent = r.Statu === 'ok' ? '已上传' : (r.Msg || '上传失败：只接受.xls或.xlsx文件');
                buttons[1].disabled = r.Statu !== 'ok';
            });
        };
        buttons[1].onclick = () => wn.post(importUrl, { url: url }, r => {
            buttons[1].disabled = true;
            notes[1].textContent = r.Msg + (r.Data ? ' ' + JSON.stringify(r.Data) : '');
        });
    },
    // wage rows with one column per pay item (Wage_ProContrast); extra columns go first, more go last
    wageTable: (el, rows, items, extra, more) => wn.table(el, rows, (extra || [])
        .concat([['年', r => r.WageYear], ['月', r => r.WageMonth]])
        .concat(items.map(i => [wn.esc(i.Translation), r => r[i.WagePro] == null ? '' : r[i.WagePro]]))
        .concat([['备注', r => wn.esc(r.Wmark)]]).concat(more || []))
};
