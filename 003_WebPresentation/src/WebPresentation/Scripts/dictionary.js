// The dictionary page's problem list: MyDic(realtyProperties, attGroups, groups) gets the realty properties, the
// attribute groups and the attributes of each group (JSON strings from Dictionary.aspx.cs). Choosing "Atribut" (2) or
// "Vlastnost nemovitosti" (3) in a row fills its ddlKey (and ddlValue with the group's attributes); the choices go into
// the row's hfKey and hfValue, which the server reads.
function MyDic(realtyProperties, attGroups, groups) {
    var properties = JSON.parse(realtyProperties), attributeGroups = JSON.parse(attGroups), attributes = JSON.parse(groups);

    function fill(select, items, text, value) {
        select.innerHTML = '';
        [{ t: '-Vybrat-', v: '-1' }].concat(items.map(function (x) { return { t: x[text], v: x[value] }; })).forEach(function (x) {
            var option = document.createElement('option');
            option.text = x.t;
            option.value = x.v;
            select.add(option);
        });
    }

    function hidden(row, name) {
        return row.querySelector('input[type=hidden][id$="_' + name + '"]');
    }

    document.addEventListener('change', function (e) {
        var target = e.target, row = target.closest && target.closest('tr.problem');
        if (!row) {
            return;
        }
        var key = row.querySelector('select.dic-key'), value = row.querySelector('select.dic-value');
        var first = row.querySelector('select.dic-first').value;
        if (target.classList.contains('dic-first')) {
            fill(key, first === '2' ? attributeGroups : first === '3' ? properties : [], 'Key', 'Value');
            fill(value, [], 'Text', 'ID');
            hidden(row, 'hfKey').value = hidden(row, 'hfValue').value = '';
        } else if (target.classList.contains('dic-key')) {
            hidden(row, 'hfKey').value = key.value;
            if (first === '2') {
                var group = attributes.filter(function (g) { return g.length && String(g[0].Group) === key.value; })[0] || [];
                fill(value, group, 'Text', 'ID');
            }
        } else if (target.classList.contains('dic-value')) {
            hidden(row, 'hfValue').value = value.value;
        }
    });
}
