// The screens of the footer, by the id of their link, with their header titles.
const footerTitles = {
    footer_sales: 'Consultar ventas',
    footer_tpvmessage: 'Mensajes a TPV',
    footer_webslookerstudio: 'Webs y Looker Studio',
    footer_settings: 'Configuración'
};

function UpdateFooterColor(id) {
    for (const footerId in footerTitles) {
        document.getElementById(footerId).style.color = footerId === id ? '#677399' : 'black';
    }
}

function UpdateFooterStylesOnLoad() {
    const id = 'footer_' + location.pathname.split('/').pop();
    UpdateFooterColor(id);
    document.getElementById('headerTitle').textContent = footerTitles[id] ?? '';
}

// The rows of SelectTerminals carry the terminal id as their element id.
function SelectTerminal(id) {
    const row = document.getElementById(id);
    row.style.backgroundColor = '#677399';
    row.style.color = 'white';
}

function UnselectTerminal(id) {
    const row = document.getElementById(id);
    row.style.backgroundColor = '#D9DBDE';
    row.style.color = '';
}

function ChangeSelectedTerminalsColor(terminals) {
    terminals.forEach(terminal => SelectTerminal(terminal.id));
}
