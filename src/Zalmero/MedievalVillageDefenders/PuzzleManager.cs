/*
 * Tracks which levels' puzzle pieces have been collected, keeping all state in UserData. Reads go
 * straight through to it, and marking a piece collected saves it before raising
 * OnPuzzleStatusChanged with the level number.
 */
using System;
using UnityEngine;

namespace Zalmero.MedievalVillageDefenders
{
    public class PuzzleManager : LocalSingletonBehaviour<PuzzleManager>
    {
        public const int MAX_PUZZLES = 50;
        public int GetCountPickedPuzzles()
        {
            var result = 0;
            // Levels are numbered 1 through MAX_PUZZLES, so level 0 is never counted.
            for (int i = 1; i <= MAX_PUZZLES; i++)
            {
                result += GlobalSingletonBehaviour<UserData>.I.GetPuzzleStatus(i) ? 1 : 0;
            }

            return result;
        }
        public bool GetPuzzleStatus(int level)
        {
            return GlobalSingletonBehaviour<UserData>.I.GetPuzzleStatus(level);
        }
        public void ChangePuzzleStatus(int level)
        {
            GlobalSingletonBehaviour<UserData>.I.SetPuzzleStatus(level, true);
            OnPuzzleStatusChanged.Invoke(level);
        }

        public bool CanTakePuzzlesOnLevel = true;

        public event Action<int> OnPuzzleStatusChanged = (a) => { };
    }
}
