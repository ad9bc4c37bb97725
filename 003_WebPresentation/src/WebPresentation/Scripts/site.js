// The realty list's attribute tabs: shows the tab's tag list and hides the others.
function showTagTab(id) {
    var contents = document.querySelectorAll('.tab-content');
    for (var i = 0; i < contents.length; i++) {
        contents[i].style.display = contents[i].id === 'tab-' + id ? '' : 'none';
    }
    return false;
}
