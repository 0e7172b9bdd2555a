function add(button) {
    var answer = document.getElementById('answer');
    PageMethods.HomeController.Add(button.getAttribute('data-url'),
        Number(document.getElementById('first').value), Number(document.getElementById('second').value),
        function (result) { answer.textContent = result.sum; },
        function (error, status) { answer.textContent = 'failed: ' + status; });
}
