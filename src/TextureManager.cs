using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives textures by name and type. The art is not part of this project, so each is a blank
/// placeholder named as asked, made once.
/// </summary>
public class TextureManager : MonoBehaviorSingleton<TextureManager> {

	private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	public Texture GetTextureByName(string textureName, TextureType type) {
		string key = type + "/" + textureName;
		if(!textures.ContainsKey(key)) {
			textures[key] = new Texture(textureName);
		}
		return textures[key];
	}
}
