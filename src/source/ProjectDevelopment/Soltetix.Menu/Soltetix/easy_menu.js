// EasyMenu client script, embedded in EasyMenu.dll as "Soltetix.easy_menu.js".
// new EasyMenu(id, type, leftOffset) turns the <ul> that the EasyMenu control renders inside
// the element with that id into a drop-down menu; type is 'horizontal' or 'vertical' and
// leftOffset is added to the left position of each sub-menu in pixels.
function EasyMenu(id, type, leftOffset) {
    function child(pElement, pTag) {
        for (var l_node = pElement.firstChild; l_node; l_node = l_node.nextSibling)
            if (l_node.nodeName == pTag)
                return l_node;
        return null;
    }

    function mark(pElement, pExtra) {
        var l_names = pElement.className.split(' ');
        pElement.emClass = pElement.className;
        pElement.className += ' menu_path' + pExtra;
        for (var i = 0; i < l_names.length; i++)
            if (l_names[i])
                pElement.className += ' ' + l_names[i] + '-menu_path';
    }

    function open() {
        var l_a = child(this, 'A'), l_ul = child(this, 'UL');
        var l_isTop = this.parentNode.parentNode.id == id;
        var l_extra = l_isTop && l_ul ? ' active_menu' : '';
        mark(this, l_extra);
        if (l_a)
            mark(l_a, l_extra);
        if (!l_ul)
            return;

        l_ul.style.display = 'block';
        if (l_isTop && type == 'horizontal') {
            l_ul.style.left = leftOffset + 'px';
            l_ul.style.top = this.offsetHeight + 'px';
            return;
        }
        l_ul.style.left = (this.offsetWidth + leftOffset) + 'px';
        l_ul.style.top = '0';
        if (l_ul.getBoundingClientRect().right > (window.innerWidth || document.documentElement.clientWidth)) {
            l_ul.style.left = (leftOffset - l_ul.offsetWidth) + 'px';
            this.className += ' fall_left';
            return;
        }
        for (var l_node = this.parentNode; l_node.id != id; l_node = l_node.parentNode)
            if ((' ' + l_node.className + ' ').indexOf(' fall_left ') > -1) {
                this.className += ' fall_right';
                return;
            }
    }

    function close() {
        var l_a = child(this, 'A'), l_ul = child(this, 'UL');
        this.className = this.emClass;
        if (l_a)
            l_a.className = l_a.emClass;
        if (l_ul)
            l_ul.style.display = '';
    }

    var l_items = document.getElementById(id).getElementsByTagName('li');
    for (var i = 0; i < l_items.length; i++) {
        l_items[i].onmouseenter = open;
        l_items[i].onmouseleave = close;
    }
}
