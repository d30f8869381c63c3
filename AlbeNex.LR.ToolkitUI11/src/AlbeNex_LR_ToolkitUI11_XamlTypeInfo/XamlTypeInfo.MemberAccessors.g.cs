#pragma warning disable 1591

namespace AlbeNex.LR.ToolkitUI11.AlbeNex_LR_ToolkitUI11_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {

        private object get_159_AngleCalViewListControl_Views(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)instance).Views;
        }
        private void set_159_AngleCalViewListControl_Views(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)instance).Views = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>)Value;
        }

        private object get_160_AngleCalViewVm_Name(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).Name;
        }

        private object get_161_AngleCalViewVm_ViewType(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).ViewType;
        }

        private object get_162_AngleCalViewVm_ViewSummaryStr(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).ViewSummaryStr;
        }

        private object get_163_AngleCalViewVm_HealthCodes(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).HealthCodes;
        }

        private object get_164_ActiveHealthCodeEventArgs_Code(object instance)
        {
            return ((global::AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs)instance).Code;
        }

        private object get_165_ActiveHealthCodeEventArgs_IsError(object instance)
        {
            return ((global::AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs)instance).IsError;
        }

        private object get_166_AngleCalViewVm_MeasureTrihedralEnabled(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MeasureTrihedralEnabled;
        }

        private object get_167_AngleCalViewVm_MeasureAllRemainingEnabled(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MeasureAllRemainingEnabled;
        }

        private object get_168_AngleCalViewVm_MoveToNextViewEnabled(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MoveToNextViewEnabled;
        }

        private object get_169_AngleCalViewVm_ClearViewCommand(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).ClearViewCommand;
        }

        private object get_170_AngleCalViewVm_MeasureTrihedralCommand(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MeasureTrihedralCommand;
        }

        private object get_171_AngleCalViewVm_MeasureAllRemainingCommand(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MeasureAllRemainingCommand;
        }

        private object get_172_AngleCalViewVm_MoveToNextViewCommand(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)instance).MoveToNextViewCommand;
        }

        private object get_173_AngleCalViewListControl_SelectedView(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)instance).SelectedView;
        }
        private void set_173_AngleCalViewListControl_SelectedView(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)instance).SelectedView = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)Value;
        }

        private object get_174_AngleCalViewMeasurementControl_View(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl)instance).View;
        }
        private void set_174_AngleCalViewMeasurementControl_View(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl)instance).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)Value;
        }

        private object get_175_AngleCalDriveFileSelectPage_RequiresFbpDriveFile(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).RequiresFbpDriveFile;
        }
        private void set_175_AngleCalDriveFileSelectPage_RequiresFbpDriveFile(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).RequiresFbpDriveFile = (bool)Value;
        }

        private object get_176_AngleCalDriveFileSelectPage_InnerViewDriveFile(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).InnerViewDriveFile;
        }
        private void set_176_AngleCalDriveFileSelectPage_InnerViewDriveFile(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).InnerViewDriveFile = (string)Value;
        }

        private object get_177_AngleCalDriveFileSelectPage_FbpDriveFile(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).FbpDriveFile;
        }
        private void set_177_AngleCalDriveFileSelectPage_FbpDriveFile(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).FbpDriveFile = (string)Value;
        }

        private object get_178_AngleCalDriveFileSelectPage_ErrorMessage(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).ErrorMessage;
        }
        private void set_178_AngleCalDriveFileSelectPage_ErrorMessage(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)instance).ErrorMessage = (string)Value;
        }

        private object get_179_AngleCalFbpViewMeasurementPage_View(object instance)
        {
            return ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage)instance).View;
        }
        private void set_179_AngleCalFbpViewMeasurementPage_View(object instance, object Value)
        {
            ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage)instance).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)Value;
        }

        private object get_180_ProgressBar_IsIndeterminate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).IsIndeterminate;
        }
        private void set_180_ProgressBar_IsIndeterminate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).IsIndeterminate = (bool)Value;
        }

        private object get_181_ProgressBar_ShowPaused(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowPaused;
        }
        private void set_181_ProgressBar_ShowPaused(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowPaused = (bool)Value;
        }

        private object get_182_ProgressBar_ShowError(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowError;
        }
        private void set_182_ProgressBar_ShowError(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowError = (bool)Value;
        }

        private object get_183_ProgressBar_TemplateSettings(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).TemplateSettings;
        }

        private object get_184_MarkdownTextBlock_TextWrapping(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TextWrapping;
        }
        private void set_184_MarkdownTextBlock_TextWrapping(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TextWrapping = (global::Microsoft.UI.Xaml.TextWrapping)Value;
        }

        private object get_185_MarkdownTextBlock_Text(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Text;
        }
        private void set_185_MarkdownTextBlock_Text(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Text = (string)Value;
        }

        private object get_186_MarkdownTextBlock_ImageMaxWidth(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageMaxWidth;
        }
        private void set_186_MarkdownTextBlock_ImageMaxWidth(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageMaxWidth = (double)Value;
        }

        private object get_187_MarkdownTextBlock_ImageMaxHeight(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageMaxHeight;
        }
        private void set_187_MarkdownTextBlock_ImageMaxHeight(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageMaxHeight = (double)Value;
        }

        private object get_188_MarkdownTextBlock_ImageStretch(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageStretch;
        }
        private void set_188_MarkdownTextBlock_ImageStretch(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ImageStretch = (global::Microsoft.UI.Xaml.Media.Stretch)Value;
        }

        private object get_189_MarkdownTextBlock_CodeBorderThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBorderThickness;
        }
        private void set_189_MarkdownTextBlock_CodeBorderThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBorderThickness = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_190_MarkdownTextBlock_InlineCodeBorderThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeBorderThickness;
        }
        private void set_190_MarkdownTextBlock_InlineCodeBorderThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeBorderThickness = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_191_MarkdownTextBlock_InlineCodePadding(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodePadding;
        }
        private void set_191_MarkdownTextBlock_InlineCodePadding(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodePadding = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_192_MarkdownTextBlock_InlineCodeMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeMargin;
        }
        private void set_192_MarkdownTextBlock_InlineCodeMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_193_MarkdownTextBlock_CodeMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeMargin;
        }
        private void set_193_MarkdownTextBlock_CodeMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_194_MarkdownTextBlock_CodePadding(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodePadding;
        }
        private void set_194_MarkdownTextBlock_CodePadding(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodePadding = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_195_MarkdownTextBlock_Header1FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header1FontSize;
        }
        private void set_195_MarkdownTextBlock_Header1FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header1FontSize = (double)Value;
        }

        private object get_196_MarkdownTextBlock_Header1Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header1Margin;
        }
        private void set_196_MarkdownTextBlock_Header1Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header1Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_197_MarkdownTextBlock_Header2FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header2FontSize;
        }
        private void set_197_MarkdownTextBlock_Header2FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header2FontSize = (double)Value;
        }

        private object get_198_MarkdownTextBlock_Header2Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header2Margin;
        }
        private void set_198_MarkdownTextBlock_Header2Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header2Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_199_MarkdownTextBlock_Header3FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header3FontSize;
        }
        private void set_199_MarkdownTextBlock_Header3FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header3FontSize = (double)Value;
        }

        private object get_200_MarkdownTextBlock_Header3Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header3Margin;
        }
        private void set_200_MarkdownTextBlock_Header3Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header3Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_201_MarkdownTextBlock_Header4FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header4FontSize;
        }
        private void set_201_MarkdownTextBlock_Header4FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header4FontSize = (double)Value;
        }

        private object get_202_MarkdownTextBlock_Header4Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header4Margin;
        }
        private void set_202_MarkdownTextBlock_Header4Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header4Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_203_MarkdownTextBlock_Header5FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header5FontSize;
        }
        private void set_203_MarkdownTextBlock_Header5FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header5FontSize = (double)Value;
        }

        private object get_204_MarkdownTextBlock_Header5Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header5Margin;
        }
        private void set_204_MarkdownTextBlock_Header5Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header5Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_205_MarkdownTextBlock_Header6FontSize(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header6FontSize;
        }
        private void set_205_MarkdownTextBlock_Header6FontSize(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header6FontSize = (double)Value;
        }

        private object get_206_MarkdownTextBlock_Header6Margin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header6Margin;
        }
        private void set_206_MarkdownTextBlock_Header6Margin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).Header6Margin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_207_MarkdownTextBlock_HorizontalRuleMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).HorizontalRuleMargin;
        }
        private void set_207_MarkdownTextBlock_HorizontalRuleMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).HorizontalRuleMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_208_MarkdownTextBlock_HorizontalRuleThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).HorizontalRuleThickness;
        }
        private void set_208_MarkdownTextBlock_HorizontalRuleThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).HorizontalRuleThickness = (double)Value;
        }

        private object get_209_MarkdownTextBlock_ListMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListMargin;
        }
        private void set_209_MarkdownTextBlock_ListMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_210_MarkdownTextBlock_ListGutterWidth(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListGutterWidth;
        }
        private void set_210_MarkdownTextBlock_ListGutterWidth(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListGutterWidth = (double)Value;
        }

        private object get_211_MarkdownTextBlock_ListBulletSpacing(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListBulletSpacing;
        }
        private void set_211_MarkdownTextBlock_ListBulletSpacing(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ListBulletSpacing = (double)Value;
        }

        private object get_212_MarkdownTextBlock_ParagraphMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ParagraphMargin;
        }
        private void set_212_MarkdownTextBlock_ParagraphMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ParagraphMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_213_MarkdownTextBlock_ParagraphLineHeight(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ParagraphLineHeight;
        }
        private void set_213_MarkdownTextBlock_ParagraphLineHeight(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).ParagraphLineHeight = (int)Value;
        }

        private object get_214_MarkdownTextBlock_QuoteBorderThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuoteBorderThickness;
        }
        private void set_214_MarkdownTextBlock_QuoteBorderThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuoteBorderThickness = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_215_MarkdownTextBlock_QuoteMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuoteMargin;
        }
        private void set_215_MarkdownTextBlock_QuoteMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuoteMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_216_MarkdownTextBlock_QuotePadding(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuotePadding;
        }
        private void set_216_MarkdownTextBlock_QuotePadding(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).QuotePadding = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_217_MarkdownTextBlock_YamlBorderThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).YamlBorderThickness;
        }
        private void set_217_MarkdownTextBlock_YamlBorderThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).YamlBorderThickness = (double)Value;
        }

        private object get_218_MarkdownTextBlock_TableBorderThickness(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableBorderThickness;
        }
        private void set_218_MarkdownTextBlock_TableBorderThickness(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableBorderThickness = (double)Value;
        }

        private object get_219_MarkdownTextBlock_TableCellPadding(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableCellPadding;
        }
        private void set_219_MarkdownTextBlock_TableCellPadding(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableCellPadding = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_220_MarkdownTextBlock_TableMargin(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableMargin;
        }
        private void set_220_MarkdownTextBlock_TableMargin(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).TableMargin = (global::Microsoft.UI.Xaml.Thickness)Value;
        }

        private object get_221_MarkdownTextBlock_UseSyntaxHighlighting(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).UseSyntaxHighlighting;
        }
        private void set_221_MarkdownTextBlock_UseSyntaxHighlighting(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).UseSyntaxHighlighting = (bool)Value;
        }

        private object get_222_MarkdownTextBlock_WrapCodeBlock(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).WrapCodeBlock;
        }
        private void set_222_MarkdownTextBlock_WrapCodeBlock(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).WrapCodeBlock = (bool)Value;
        }

        private object get_223_MarkdownTextBlock_CodeStyling(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeStyling;
        }
        private void set_223_MarkdownTextBlock_CodeStyling(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeStyling = (global::ColorCode.Styling.StyleDictionary)Value;
        }

        private object get_224_Style_Background(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).Background;
        }
        private void set_224_Style_Background(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).Background = (string)Value;
        }

        private object get_225_Style_Foreground(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).Foreground;
        }
        private void set_225_Style_Foreground(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).Foreground = (string)Value;
        }

        private object get_226_Style_ScopeName(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).ScopeName;
        }
        private void set_226_Style_ScopeName(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).ScopeName = (string)Value;
        }

        private object get_227_Style_ReferenceName(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).ReferenceName;
        }
        private void set_227_Style_ReferenceName(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).ReferenceName = (string)Value;
        }

        private object get_228_Style_Italic(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).Italic;
        }
        private void set_228_Style_Italic(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).Italic = (bool)Value;
        }

        private object get_229_Style_Bold(object instance)
        {
            return ((global::ColorCode.Styling.Style)instance).Bold;
        }
        private void set_229_Style_Bold(object instance, object Value)
        {
            ((global::ColorCode.Styling.Style)instance).Bold = (bool)Value;
        }

        private object get_230_MarkdownTextBlock_IsTextSelectionEnabled(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).IsTextSelectionEnabled;
        }
        private void set_230_MarkdownTextBlock_IsTextSelectionEnabled(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).IsTextSelectionEnabled = (bool)Value;
        }

        private object get_231_MarkdownTextBlock_LinkForeground(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).LinkForeground;
        }
        private void set_231_MarkdownTextBlock_LinkForeground(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).LinkForeground = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }

        private object get_232_MarkdownTextBlock_CodeBackground(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBackground;
        }
        private void set_232_MarkdownTextBlock_CodeBackground(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBackground = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }

        private object get_233_MarkdownTextBlock_CodeBorderBrush(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBorderBrush;
        }
        private void set_233_MarkdownTextBlock_CodeBorderBrush(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }

        private object get_234_MarkdownTextBlock_CodeForeground(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeForeground;
        }
        private void set_234_MarkdownTextBlock_CodeForeground(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeForeground = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }

        private object get_235_MarkdownTextBlock_CodeFontFamily(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeFontFamily;
        }
        private void set_235_MarkdownTextBlock_CodeFontFamily(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).CodeFontFamily = (global::Microsoft.UI.Xaml.Media.FontFamily)Value;
        }

        private object get_236_MarkdownTextBlock_InlineCodeFontFamily(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeFontFamily;
        }
        private void set_236_MarkdownTextBlock_InlineCodeFontFamily(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeFontFamily = (global::Microsoft.UI.Xaml.Media.FontFamily)Value;
        }

        private object get_237_MarkdownTextBlock_InlineCodeBackground(object instance)
        {
            return ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)instance).InlineCodeBackground;
        }
    }
}

#pragma warning restore 1591
