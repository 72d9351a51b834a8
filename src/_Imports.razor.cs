global using Microsoft.AspNetCore.Components.Rendering;
global using Microsoft.AspNetCore.Components;
global using System.Text.RegularExpressions;    // for regex
