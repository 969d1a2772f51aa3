/*
 * The top-level JSON shape of a level's guide file: its ordered list of pages.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GuideRoot
{
    public List<GuideItem> GuideItems { get; set; }
}
