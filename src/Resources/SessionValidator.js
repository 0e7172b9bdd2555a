// Ends the page when the session times out: the server renews the timer cookie ("timeout,server time")
// on each request; when it has not changed for its timeout, measured on this browser's clock, the page
// goes to the info cookie's url value, or reloads when there is none.
var SessionValidator = (function () {
    function readCookie(name) {
        var parts = document.cookie.split(';');
        for (var i = 0; i < parts.length; i++) {
            var part = parts[i].replace(/^\s+/, '');
            if (part.indexOf(name + '=') === 0) {
                return part.substring(name.length + 1);
            }
        }
        return null;
    }

    function readInfo(infoCookieName, key) {
        var pairs = (readCookie(infoCookieName) || '').split('&');
        for (var i = 0; i < pairs.length; i++) {
            var pair = pairs[i].split('=');
            if (pair[0] === key && pair.length > 1) {
                return decodeURIComponent(pairs[i].substring(key.length + 1).replace(/\+/g, ' '));
            }
        }
        return null;
    }

    function start(timerCookieName, infoCookieName) {
        var last = readCookie(timerCookieName);
        var changed = new Date().getTime();
        var timer = setInterval(function () {
            var value = readCookie(timerCookieName);
            var now = new Date().getTime();
            if (value !== last) {
                last = value;
                changed = now;
                return;
            }
            var minutes = parseInt((value || '').split(',')[0], 10);
            if (isNaN(minutes) || now - changed < minutes * 60000) {
                return;
            }
            clearInterval(timer);
            var url = readInfo(infoCookieName, 'url');
            if (url) {
                window.location.href = url;
            } else {
                window.location.reload();
            }
        }, 1000);
    }

    return { start: start };
})();
