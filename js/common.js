// The pages' shared client script: sign-off, fitting a framed page, and the suggestion lists
// that fill a text box and its "<box id>_hidden" field from src/List.ashx; typing another text
// empties that field until an item is picked again.
var siteRoot = document.currentScript.src.replace(/js\/common\.js.*$/, '');

function SignOff() {
    top.location.href = siteRoot + 'stubs/SignIn.aspx?ReturnUrl=' + encodeURIComponent(location.pathname + location.search);
}

function height() {
    if (window.frameElement) window.frameElement.style.height = document.body.scrollHeight + 'px';
}

function showList(box, type, extra, e) {
    if (e && (e.keyCode == 13 || e.keyCode == 27)) return;
    var hidden = document.getElementById(box.id + '_hidden');
    if (hidden && box.value != (box.picked || box.defaultValue)) hidden.value = '';
    var old = document.getElementById(box.id + '_list');
    if (old) old.parentNode.removeChild(old);
    if (box.value.length < 1) return;
    var req = new XMLHttpRequest();
    req.open('GET', siteRoot + 'src/List.ashx?type=' + encodeURIComponent(type) + '&q=' + encodeURIComponent(box.value) + '&extra=' + encodeURIComponent(extra || ''));
    req.onload = function () {
        var list = document.createElement('div');
        list.id = box.id + '_list';
        list.style.cssText = 'position:absolute;background:#fff;border:1px solid #888;z-index:99';
        req.responseText.split('\n').forEach(function (line) {
            if (!line) return;
            var at = line.indexOf('|'), item = document.createElement('div');
            item.textContent = line.substring(at + 1);
            item.style.cursor = 'pointer';
            item.onclick = function () {
                box.value = box.picked = item.textContent;
                if (hidden) hidden.value = line.substring(0, at);
                list.parentNode.removeChild(list);
            };
            list.appendChild(item);
        });
        box.parentNode.insertBefore(list, box.nextSibling);
    };
    req.send();
}

function CallList(box, type, e) { showList(box, type, '', e); }
function CallAjax(box, type, e, extra) { showList(box, type, extra, e); }
function callAjax1(box, type, e) { showList(box, type, '', e); }
