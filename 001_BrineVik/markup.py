#!/usr/bin/env python3
"""Writes site/ markup for the code-behind classes that BrineVik.csproj compiles: one .aspx per
page class (<%@ Page Inherits=... %> with the server controls its code declares as fields or looks
up with FindControl), one .ashx per IHttpHandler class. Pages sit in site/BrineVik/ named after the
class (less its BrineVik_ prefix), as the code's own links name them (BrineVik/upload.aspx, ...).
Markup holding <%-- kept --%> is left as it is.
Run it after the project's file list changes: python3 001_BrineVik/markup.py"""
import json, os, re, subprocess

here = os.path.dirname(os.path.abspath(__file__))
site = os.path.join(here, "site")
out = subprocess.run(["dotnet", "msbuild", os.path.join(here, "BrineVik.csproj"), "-getItem:Compile", "-nologo"],
                     capture_output=True, text=True, check=True).stdout
files = [i["FullPath"] for i in json.loads(out)["Items"]["Compile"]]

CLASS = re.compile(r"\b(?:public\s+|internal\s+)?(?:partial\s+)?class\s+(\w+)\s*(?::\s*([\w.]+))?")
FIELD = re.compile(r"\b(?:protected|public|internal)\s+(?:global::)?([\w.]+)\s+(\w+)\s*;")
FIND = re.compile(r'FindControl\("(\w+)"\)')
CLICK = re.compile(r"\bvoid\s+(\w+)_Click\s*\(\s*object\s+\w+\s*,\s*(?:System\.)?EventArgs\s+\w+\s*\)")
HTML = {  # HtmlControls class -> markup; {0} is the id
    "HtmlGenericControl": '<div id="{0}" runat="server"></div>',
    "HtmlInputButton": '<input type="button" id="{0}" runat="server" />',
    "HtmlInputSubmit": '<input type="submit" id="{0}" runat="server" />',
    "HtmlInputText": '<input type="text" id="{0}" runat="server" />',
    "HtmlInputPassword": '<input type="password" id="{0}" runat="server" />',
    "HtmlInputHidden": '<input type="hidden" id="{0}" runat="server" />',
    "HtmlInputFile": '<input type="file" id="{0}" runat="server" />',
    "HtmlInputCheckBox": '<input type="checkbox" id="{0}" runat="server" />',
    "HtmlInputRadioButton": '<input type="radio" id="{0}" runat="server" />',
    "HtmlAnchor": '<a id="{0}" runat="server"></a>',
    "HtmlImage": '<img id="{0}" runat="server" />',
    "HtmlSelect": '<select id="{0}" runat="server"></select>',
    "HtmlTextArea": '<textarea id="{0}" runat="server"></textarea>',
    "HtmlButton": '<button id="{0}" runat="server"></button>',
    "HtmlTable": '<table id="{0}" runat="server"></table>',
    "HtmlTableRow": '<table><tr id="{0}" runat="server"><td></td></tr></table>',
    "HtmlTableCell": '<table><tr><td id="{0}" runat="server"></td></tr></table>',
    "HtmlIframe": '<iframe id="{0}" runat="server"></iframe>',
}
WEB = {"Label", "TextBox", "Button", "Image", "HiddenField", "Literal", "LinkButton", "RadioButton",
       "CheckBox", "DropDownList", "GridView", "Panel", "FileUpload", "ImageButton", "HyperLink",
       "ListBox", "RadioButtonList", "CheckBoxList", "Repeater", "DataList", "Table", "PlaceHolder"}

pieces = []  # (namespace, name, base, body, file)
for path in files:
    src = open(path, encoding="utf-8-sig", errors="replace").read()
    ns = re.search(r"^\s*namespace\s+([\w.]+)", src, re.M)
    ns = ns.group(1) if ns else ""
    found = list(CLASS.finditer(src))
    for k, m in enumerate(found):
        body = src[m.start(): found[k + 1].start() if k + 1 < len(found) else len(src)]
        pieces.append((ns, m.group(1), m.group(2) or "", body, path))
classes = {}  # (namespace, name) -> {"kind", "controls": {id: type}}
for ns, name, base, body, path in pieces:
    if base in ("Page", "System.Web.UI.Page"):
        classes.setdefault((ns, name), {"kind": "page", "controls": {}, "clicks": []})
    elif base in ("IHttpHandler", "System.Web.IHttpHandler"):
        classes.setdefault((ns, name), {"kind": "handler", "controls": {}})
for ns, name, base, body, path in pieces:
    c = classes.get((ns, name))
    if c and c["kind"] == "page":
        for t, f in FIELD.findall(body):
            t = t.split(".")[-1]
            if t in HTML or t in WEB or t in ("HtmlForm", "HtmlHead"):
                c["controls"][f] = t
        for f in FIND.findall(body):
            c["controls"].setdefault(f, "HtmlInputHidden")
        c["clicks"] += CLICK.findall(body)

written = set()
for (ns, name), c in sorted(classes.items()):
    full = ns + "." + name if ns else name
    short = name[len("BrineVik_"):] if name.startswith("BrineVik_") else name
    ext = ".aspx" if c["kind"] == "page" else ".ashx"
    rel = os.path.join("BrineVik", short + ext)
    if short.startswith("GSTApi_"):
        # the pages of the GSTApi folder (class BrineVik_GSTApi_<page>): named as their file
        main_file = next(p for n2, nm, b, bd, p in pieces if (n2, nm) == (ns, name) and ".designer." not in p)
        page = os.path.basename(main_file).split(".")[0].replace("GSTApi-", "").replace("BrineVik_GSTApi_", "")
        rel = os.path.join("BrineVik", "GSTApi", page + ext)
    if short.startswith("Gstr9_"):
        # the GSTR-9 handler (class BrineVik_Gstr9_<name>), served from BrineVik/Gstr9/ as its paths need
        rel = os.path.join("BrineVik", "Gstr9", short[len("Gstr9_"):] + ext)
    if rel in written:
        rel = os.path.join("BrineVik", full + ext)
    written.add(rel)
    if c["kind"] == "handler":
        text = '<%@ WebHandler Language="C#" Class="' + full + '" %>\n'
    else:
        ctl = c["controls"]
        for x in c["clicks"]:  # a click handler wires the button its name gives
            ctl.setdefault(x, "Button")
        form = next((f for f, t in ctl.items() if t == "HtmlForm"), "form1")
        head = next((f for f, t in ctl.items() if t == "HtmlHead"), None)
        inner = []
        for f, t in ctl.items():
            if t in ("HtmlForm", "HtmlHead"):
                continue
            click = ' OnClick="%s_Click"' % f if f in c["clicks"] else ""
            inner.append("    " + (HTML[t].format(f) if t in HTML else '<asp:%s ID="%s" runat="server"%s />' % (t, f, click)))
        text = ('<%@ Page Language="C#" Inherits="' + full + '" %>\n<!DOCTYPE html>\n<html>\n'
                + ('<head id="%s" runat="server"><title>%s</title></head>\n' % (head, short) if head
                   else "<head><title>%s</title></head>\n" % short)
                + '<body>\n<form id="%s" runat="server">\n' % form
                + "".join(s + "\n" for s in inner) + "</form>\n</body>\n</html>\n")
    dest = os.path.join(site, rel)
    os.makedirs(os.path.dirname(dest), exist_ok=True)
    if os.path.exists(dest) and "<%-- kept --%>" in open(dest).read():
        continue  # laid out by hand (the controls nested as the code shows/hides them)
    open(dest, "w").write(text)
# markup of classes no longer compiled goes
for d, _, fs in os.walk(os.path.join(site, "BrineVik")):
    for f in fs:
        r = os.path.relpath(os.path.join(d, f), site)
        if r.endswith((".aspx", ".ashx")) and r not in written:
            os.remove(os.path.join(d, f))
print(len(written), "markup files in", site)
