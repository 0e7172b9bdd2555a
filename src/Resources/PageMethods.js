// Calls the controller actions marked [PageScriptMethod]: addMethods adds, for each one,
// PageMethods[controller][method](url, <parameters>, onSucess, onFailed, scope, timeout, verb, headers).
var PageMethods = function () { };

PageMethods.prototype.invoke = function (url, values, onSucess, onFailed, scope, timeout, verb, headers) {
    var xhr = new XMLHttpRequest();
    xhr.open(verb || 'POST', url, true);
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    for (var name in headers || {}) {
        xhr.setRequestHeader(name, headers[name]);
    }
    if (timeout) {
        xhr.timeout = timeout;
    }
    xhr.onreadystatechange = function () {
        if (xhr.readyState !== 4) {
            return;
        }
        var answer = xhr.responseText;
        if ((xhr.getResponseHeader('Content-Type') || '').indexOf('json') >= 0) {
            answer = JSON.parse(answer);
        }
        if (xhr.status >= 200 && xhr.status < 300) {
            if (onSucess) onSucess.call(scope, answer);
        } else if (onFailed) {
            onFailed.call(scope, answer, xhr.status);
        }
    };
    xhr.send(JSON.stringify(values));
};

PageMethods.instance = new PageMethods();

PageMethods.addMethods = function (data) {
    for (var i = 0; i < data.length; i++) {
        (function (method) {
            var controller = PageMethods[method.controller] = PageMethods[method.controller] || {};
            controller[method.method] = function (url) {
                var values = {};
                for (var p = 0; p < method.parameters.length; p++) {
                    values[method.parameters[p]] = arguments[p + 1];
                }
                var rest = Array.prototype.slice.call(arguments, method.parameters.length + 1);
                PageMethods.instance.invoke.apply(PageMethods.instance, [url, values].concat(rest));
            };
        })(data[i]);
    }
};
