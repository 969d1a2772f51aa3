/*
 * The building the workers live in: it counts its free characters and hands them out for work,
 * making new ones when too few are idle.
 */
using System.Collections;
using System.Collections.Generic;

public interface IOverseer
{
    int CountCharacters<T>() where T : BaseCharacter;

    IEnumerator GetFreeCharacters<T>(int count, Node target, List<Resource> needResources = null) where T : BaseCharacter;
}
