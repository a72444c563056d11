/*
 * State shared across Main's partial class: settings read from its .ini file and the trigger key.
 */
using System.Windows.Forms;

using GTA;

public partial class Main
    {
        // Settings
        bool IsRandom;
        bool IsSlowMotion;
        int Slap;
        int randomSlapChance;

        // IniFile
        ScriptSettings IniSettings;

        // Controls
        Keys DoBitchSlap;
    }
