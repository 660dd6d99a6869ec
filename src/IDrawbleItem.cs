/*
 * Contract for items drawn with a given transform matrix and material.
 */
using UnityEngine;

public interface IDrawbleItem {
	void Draw(Matrix4x4 matrix, Material material);
}
