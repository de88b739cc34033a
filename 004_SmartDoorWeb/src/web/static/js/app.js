// Calls the JSON API from the pages: sign-in, sign-out and the person list with add and delete.
function post(url, data) {
    return fetch(url, {
        method: "POST",
        headers: { "Content-Type": "application/json", "X-Requested-With": "XMLHttpRequest" },
        body: JSON.stringify(data)
    }).then(function (r) { return r.json(); });
}

function formData(form) {
    var data = {};
    new FormData(form).forEach(function (value, key) { data[key] = value; });
    return data;
}

var loginForm = document.getElementById("login-form");
if (loginForm) {
    loginForm.addEventListener("submit", function (e) {
        e.preventDefault();
        post("/api/login/", formData(loginForm)).then(function (r) {
            if (r.success) { location.href = "/dashboard/"; }
            else { document.getElementById("login-message").textContent = r.message; }
        });
    });
}

var logout = document.getElementById("logout");
if (logout) {
    logout.addEventListener("click", function (e) {
        e.preventDefault();
        post("/api/logout/", {}).then(function () { location.href = "/"; });
    });
}

var personTable = document.getElementById("person-table");
function loadPersons(page) {
    var search = document.querySelector("#person-search input").value;
    fetch("/api/person/?pageNum=" + page + "&search=" + encodeURIComponent(search))
        .then(function (r) { return r.json(); })
        .then(function (r) {
            var body = personTable.querySelector("tbody");
            body.innerHTML = "";
            r.objects.forEach(function (p) {
                var row = body.insertRow();
                [p.id, p.CCCD, p.fullName, p.gender, p.phone, p.personGroup].forEach(function (v) {
                    row.insertCell().textContent = v == null ? "" : v;
                });
                var button = document.createElement("button");
                button.textContent = "Xoá";
                button.onclick = function () { post("/api/person/delete/", { id: p.id }).then(function () { loadPersons(page); }); };
                row.insertCell().appendChild(button);
            });
            document.getElementById("person-pages").textContent = "Trang " + r.currentPage + "/" + r.num_pages + " (" + r.totalObject + ")";
        });
}
if (personTable) {
    loadPersons(1);
    document.getElementById("person-search").addEventListener("submit", function (e) { e.preventDefault(); loadPersons(1); });
    var addForm = document.getElementById("person-add");
    addForm.addEventListener("submit", function (e) {
        e.preventDefault();
        post("/api/person/add/", formData(addForm)).then(function (r) {
            document.getElementById("person-message").textContent = r.message;
            if (r.success) { addForm.reset(); loadPersons(1); }
        });
    });
}
