using System.Windows.Forms;

using GTA;

public partial class Main
    {
        // Settings
        bool IsRandom;
        bool IsSlowMotion;
        int IsSlap;
        int randomSlapChance;

        // IniFile
        ScriptSettings IniSettings;

        // Controls
        Keys DoBitchSlap;
    }
