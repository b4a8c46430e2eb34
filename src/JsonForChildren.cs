/*
 * Exports the layout of the UI images under this object to a JSON file. makeJsonfile turns each
 * direct child that has an enabled Image with a sprite into an Entity.Sprite holding the sprite
 * name, size, position, rotation, colour and scale. It then writes the list with LitJson to
 * rootPath, Path and JsonFileName joined with slashes.
 */
using System.Collections.Generic;
using System.IO;
using Entity;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JsonForChildren : MonoBehaviour {

    public  string JsonFileName;

    private string rootPath = "Assets/";
    public  string             Path = string.Empty;

    public JsonForChildren() {
    }


    public void makeJsonfile()
    {
        List<Entity.Sprite> listSprites = new List<Entity.Sprite>();
       
        foreach ( Transform imgObj in this.transform)
        {
            if(imgObj.GetComponent<Image>() != null &&  imgObj.GetComponent<Image>().enabled)
            {
                Image img = imgObj.GetComponent<Image>();

                // Children whose Image has no sprite are skipped.
                if(img.sprite != null || img.overrideSprite != null) {

                    Entity.Sprite sprite = new Entity.Sprite();

                    if (img.sprite != null) {
                        // sprite takes precedence over overrideSprite; only the asset name is
                        // kept, and Entity.Sprite.Image later loads it under its assetPath,
                        // "Graphics/" by default.
                        sprite.Path = img.sprite.name;
                    } else {
                        sprite.Path = img.overrideSprite.name;
                    }

                    RectTransform rectTransform =   imgObj.GetComponent<RectTransform>();
                    sprite.Size =            new Size();
                    sprite.Size.width =      rectTransform.sizeDelta.x;
                    sprite.Size.height =     rectTransform.sizeDelta.y;

                    sprite.Position =        new Position();
                    sprite.Position.x =      rectTransform.localPosition.x;
                    // z is dropped and reads back as 0.
                    sprite.Position.y =      rectTransform.localPosition.y;

                    sprite.Rotation =        new Position();
                    sprite.Rotation.x =      rectTransform.localEulerAngles.x;
                    sprite.Rotation.y =      rectTransform.localEulerAngles.y;
                    sprite.Rotation.z =      rectTransform.localEulerAngles.z;

                    sprite.Color =           new Entity.Color();
                    sprite.Color.setColorHex( img.color );
                    // Alpha is stored apart from the hex RGB; an alpha of 0 reads back as opaque
                    // in Color.thisColor.
                    sprite.Color.alpha =     img.color.a;
                    // Only the x scale is kept; FullObject applies it uniformly.
                    sprite.Scale =           rectTransform.localScale.x;

                    listSprites.Add(sprite);
                }

            }
        
        }

        var lst = JsonMapper.ToJson(listSprites);
        // File.CreateText overwrites any existing file at that path.
        StreamWriter writer = File.CreateText(rootPath + Path + "/" + JsonFileName);
        writer.WriteLine(lst);
        writer.Close();
    }
}
