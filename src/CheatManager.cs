/*
 * The cheats a tester may switch on.
 */
public class CheatManager : GlobalSingletonBehaviour<CheatManager>
{
    public bool WorkerSpeedIsOn;
}
