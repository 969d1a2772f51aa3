/*
 * One guide page: its picture name and text key come from JSON, and its texture is attached later.
 */
using Newtonsoft.Json;
using UnityEngine;

public class GuideItem
{
    [JsonIgnore] public Texture2D Image;
    
    public string PictureName { get; set; }
    public string Text { get; set; }
}
