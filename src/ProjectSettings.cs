/*
 * The build's switches: whether every level is open, whether level guides are shown, and whether
 * levels hold collectable puzzle pieces.
 */
public class ProjectSettings : GlobalSingletonBehaviour<ProjectSettings>
{
    public bool isAllLevelsEnabled;
    public bool isGuideEnabled = true;
    public bool isLORVOZA_Collector = true;
}
