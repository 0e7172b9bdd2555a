// Every AJAX request of the page carries X-Requested-With and, where the page has the hidden input
// __ssplstatickey, its value in the header __ssplstatickey. Loading this twice changes nothing.
(function () {
    var proto = XMLHttpRequest.prototype;
    if (proto.__ssplSend) {
        return;
    }
    var setRequestHeader = proto.setRequestHeader;
    proto.__ssplSend = proto.send;
    proto.setRequestHeader = function (name, value) {
        this.__ssplHeaders = this.__ssplHeaders || {};
        this.__ssplHeaders[name.toLowerCase()] = true;
        return setRequestHeader.call(this, name, value);
    };
    proto.send = function () {
        var headers = this.__ssplHeaders || {};
        if (!headers['x-requested-with']) {
            this.setRequestHeader('X-Requested-With', 'XMLHttpRequest');
        }
        var key = document.getElementById('__ssplstatickey');
        if (key && !headers.__ssplstatickey) {
            this.setRequestHeader('__ssplstatickey', key.value);
        }
        return proto.__ssplSend.apply(this, arguments);
    };
})();
