/*
 * Describes one tool: its name, description, symbol code, view model type and required user level.
 * Symbol casts SymbolCode to a char.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.ToolkitUI11.Models;

public class ToolDefinition
{
    public int SymbolCode { get; init; }

    public string SymbolName { get; set; }

    public char Symbol => (char)SymbolCode;

    public string Name { get; init; }

    public Type ViewModelType { get; init; }

    public string Description { get; init; }

    public UserLevel UserLevel { get; init; }
}
