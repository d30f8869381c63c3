#!/usr/bin/env python3
"""Stand-in for the WinUI XAML compiler's per-page output (the X.g.i.cs part of a XAML class).

The WinUI XAML compiler is a Windows program and cannot run on the build machine. For each .xaml with an
x:Class this writes the part the compiler would write: the fields of the x:Name elements and an
InitializeComponent() that loads the page's XAML and looks the named elements up. x:Bind code and the
XamlTypeInfo metadata provider are not produced (the README says so).

usage: gen_xaml_parts.py <project folder> <assembly name> <output folder>
"""
import glob, os, re, sys

CONTROLS = 'Microsoft.UI.Xaml.Controls'
NS_OF = {
    'Path': 'Microsoft.UI.Xaml.Shapes', 'Rectangle': 'Microsoft.UI.Xaml.Shapes', 'Ellipse': 'Microsoft.UI.Xaml.Shapes',
    'Line': 'Microsoft.UI.Xaml.Shapes', 'Polygon': 'Microsoft.UI.Xaml.Shapes', 'Polyline': 'Microsoft.UI.Xaml.Shapes',
    'Popup': 'Microsoft.UI.Xaml.Controls.Primitives', 'ToggleButton': 'Microsoft.UI.Xaml.Controls.Primitives',
    'RepeatButton': 'Microsoft.UI.Xaml.Controls.Primitives', 'Thumb': 'Microsoft.UI.Xaml.Controls.Primitives',
    'Run': 'Microsoft.UI.Xaml.Documents', 'Hyperlink': 'Microsoft.UI.Xaml.Documents', 'Paragraph': 'Microsoft.UI.Xaml.Documents',
    'Storyboard': 'Microsoft.UI.Xaml.Media.Animation', 'SolidColorBrush': 'Microsoft.UI.Xaml.Media',
    'TranslateTransform': 'Microsoft.UI.Xaml.Media', 'RotateTransform': 'Microsoft.UI.Xaml.Media',
    'ScaleTransform': 'Microsoft.UI.Xaml.Media', 'CompositeTransform': 'Microsoft.UI.Xaml.Media',
    'VisualState': 'Microsoft.UI.Xaml', 'VisualStateGroup': 'Microsoft.UI.Xaml',
    'Application': 'Microsoft.UI.Xaml', 'ResourceDictionary': 'Microsoft.UI.Xaml', 'Window': 'Microsoft.UI.Xaml',
}
PRESENTATION = 'http://schemas.microsoft.com/winfx/2006/xaml/presentation'


def main(project, assembly, out):
    n = 0
    for path in sorted(glob.glob(os.path.join(project, 'src', '**', '*.xaml'), recursive=True)):
        text = open(path, encoding='utf-8-sig').read()
        m = re.search(r'x:Class="([\w.]+)"', text)
        if not m:
            continue
        full = m.group(1)
        ns, cls = full.rsplit('.', 1)
        xmlns = {k or '': v for k, v in re.findall(r'xmlns(?::(\w+))?="([^"]+)"', text)}
        body = re.sub(r'<!--.*?-->', '', text, flags=re.S)
        root = re.search(r'<([\w:.]+)[\s>]', re.sub(r'<\?.*?\?>', '', body)).group(1)
        fields = []
        for tag, attrs in re.findall(r'<([\w:]+)\b([^>]*)>', body, re.S):
            nm = re.search(r'\bx:Name="(\w+)"', attrs)
            if not nm:
                continue
            prefix, _, local = tag.rpartition(':')
            uri = xmlns.get(prefix, '')
            if uri == PRESENTATION:
                tns = NS_OF.get(local, CONTROLS)
            elif uri.startswith('using:'):
                tns = uri[len('using:'):]
            else:
                raise SystemExit(f'{path}: unknown xmlns for {tag}')
            mod = re.search(r'x:FieldModifier="(\w+)"', attrs)
            fields.append((mod.group(1).lower() if mod else 'private', f'global::{tns}.{local}', nm.group(1)))
        rel = os.path.relpath(path, os.path.join(project, 'src')).replace(os.sep, '/')
        is_window = root.split(':')[-1] == 'Window'
        rprefix, _, rlocal = root.rpartition(':')
        ruri = xmlns.get(rprefix, '')
        base = f"global::{NS_OF.get(rlocal, CONTROLS) if ruri == PRESENTATION else ruri[len('using:'):]}.{rlocal}"
        if rlocal == 'Window' and ruri == PRESENTATION:
            base = 'global::Microsoft.UI.Xaml.Window'
        finder = '((global::Microsoft.UI.Xaml.FrameworkElement)this.Content)' if is_window else 'this'
        lines = [
            '// Stand-in for the WinUI XAML compiler output of ' + rel + ' (written by stubs/xaml-parts/gen_xaml_parts.py;',
            '// the compiler cannot run on the build machine). Named fields and InitializeComponent only.',
            f'namespace {ns}',
            '{',
            f'    partial class {cls} : {base}',
            '    {',
            '        private bool _contentLoaded;',
        ]
        for mod, t, name in fields:
            lines.append(f'        {mod} {t} {name};')
        lines += [
            '',
            '        public void InitializeComponent()',
            '        {',
            '            if (_contentLoaded)',
            '                return;',
            '            _contentLoaded = true;',
            f'            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///{assembly}/{rel}"), '
            'global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);',
        ]
        for mod, t, name in fields:
            lines.append(f'            {name} = ({t}){finder}.FindName("{name}");')
        lines += ['        }', '    }', '}', '']
        dest = os.path.join(out, rel + '.g.i.cs')
        os.makedirs(os.path.dirname(dest), exist_ok=True)
        open(dest, 'w').write('\n'.join(lines))
        n += 1
    print(f'{n} parts written to {out}')


if __name__ == '__main__':
    main(*sys.argv[1:4])
