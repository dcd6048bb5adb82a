using UnityEngine;

/// <summary>
/// A material whose shader follows the quality level: the source material, which the renderers
/// share, gets the shader of the level (Shaders, Fast first). A backup brings the source back as it
/// was, so the asset keeps no change made while playing.
/// </summary>
[CreateAssetMenu]
public class SwappableShaderMaterial : ScriptableObject
{
	public Material Source;
	public Shader[] Shaders = new Shader[0];

	private Material backup;

	public Material GetMaterial()
	{
		return Source;
	}

	public void BackupSource()
	{
		backup = MaterialManager.CloneMaterialWithShader(Source);
	}

	public void RevertToSource()
	{
		if (backup != null)
		{
			MaterialManager.PaintMaterialWithShader(ref Source, backup);
		}
	}

	public void SetUpMaterial(RentenorDungeon.QualityLevel level)
	{
		int index = (int)level;
		if (index < Shaders.Length && Shaders[index] != null)
		{
			Source.shader = Shaders[index];
		}
	}
}
