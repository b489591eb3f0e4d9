/*
 * Loads enemy prefabs from Resources once, on first use, into a 10-slot table that GetEnemyModel
 * indexes directly.
 */
using UnityEngine;

public static class ModelFactory
{
    private static GameObject[] models;

    static ModelFactory()
    {
        models = new GameObject[10];
        models[0] = Resources.Load<GameObject>("Models/BlueNinja");
        models[1] = Resources.Load<GameObject>("Models/BlueNinja");
    }

    public static GameObject GetEnemyModel(int id)
    {
        return models[id];

    }
}
