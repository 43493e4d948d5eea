/*
 * One two-player dungeon at level 2 tests the level, swarm, delayed, selective and tutorial
 * spawners, along with single- and all-player trigger areas. The checks run in order on the same
 * scene, so where a player is moved carries into the steps after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnerTests : DungeonScene
{
    static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

    [Fact]
    public void SpawnersAndTriggerAreasDoTheirPart()
    {
        Gate gate = null;
        GameObject buttons = null, mouse = null, selective = null;
        BuildDungeon(new[] { true, true, false, false }, level: 2, extra: () =>
        {
            var a = Engine.Prefab("level_1_thing"); var b = Engine.Prefab("level_2_thing");
            // At level 2 this spawner is expected to take b, its second prefab. onlyFirst has
            // onlySelectedLevels set and a one-entry list, and the check below expects it to spawn
            // nothing here.
            Add<LevelSpawner>(Make("levelSpawner"), l => l.prefabs = new[] { a, b });
            Add<LevelSpawner>(Make("onlyFirst"), l => { l.prefabs = new[] { a }; l.onlySelectedLevels = true; });
            buttons = Make("buttons"); mouse = Make("mouse");
            Add<TutorialSetup>(Make("tutorial"), t => { t.InstructionsButton = buttons.transform; t.InstructionsMouse = mouse.transform; });
            selective = Make("selective", null, typeof(SelectiveSpawner));
            for (int i = 1; i <= 4; i++) Make("powerup_" + i, selective.transform);
            Add<TriggerArea>(Make("door", null, typeof(Collider)), t => { t.triggerOnTag = "Player"; t.recipient = selective.transform; t.message = "doSpawn"; t.collider.isTrigger = true; t.transform.position = new Vector3(20, 0, 0); });
            Add<AllPlayerTriggerArea>(Make("hall", null, typeof(Collider)), t => { t.triggerOnTag = "Player"; t.sendToDirector = true; t.message = "OnCloseGates"; t.collider.isTrigger = true; t.transform.position = new Vector3(10, 0, 5); });
            gate = Add<Gate>(Make("gate", null, typeof(Animation)));
            Add<SwarmSpawner>(Make("rats"), s => { s.prefab = Engine.Prefab("rat"); s.spawnCount = 3; s.frequency = 1f; s.transform.position = new Vector3(-30, 0, 0); });
            Add<PrefabSpawner>(Make("later"), s => { s.prefab = Engine.Prefab("ogre"); s.delay = 0.5f; });
        });
        Engine.Run(2);
        Assert.Equal(1, Count("level_2_thing(Clone)"));
        Assert.Equal(0, Count("level_1_thing(Clone)"));
        // The tutorial removes the mouse instructions and keeps the button ones. The swarm has
        // spawned its 3 rats, while the ogre is still waiting out its 0.5 s delay.
        Assert.True(mouse == null);
        Assert.False(buttons == null);
        Assert.Equal(3, Count("rat(Clone)"));
        Assert.Equal(0, Count("ogre(Clone)"));

        // By 0.6 s the ogre has appeared and player 1's health has reached 0.
        Engine.RunSeconds(0.6f);
        Assert.Equal(0, PlayerDude(1).GetComponent<Damageable>().GetHealth());
        Assert.Equal(1, Count("ogre(Clone)"));

        // Player 1 entering the door sends doSpawn to the selective spawner. Afterwards its object
        // is gone, powerup_2 can still be found but powerup_3 cannot, and the door is removed too.
        PlayerDude(1).transform.position = new Vector3(20, 0, 0);
        Engine.Run(2);
        Assert.True(selective == null);
        Assert.NotNull(GameObject.Find("powerup_2"));
        Assert.Null(GameObject.Find("powerup_3"));
        Assert.Null(GameObject.Find("door"));

        gate.OnOpen();
        // The hall waits for every player: with only player 1 inside it stays. Once player 2
        // joins, the gate plays gate_open at speed -1 and the hall is removed.
        PlayerDude(1).transform.position = new Vector3(10, 0, 5);
        Engine.Run(2);
        Assert.NotNull(GameObject.Find("hall"));
        PlayerDude(2).transform.position = new Vector3(10, 0, 5);
        Engine.Run(2);
        Assert.Equal(-1f, gate.animation["gate_open"].speed);
        Assert.Null(GameObject.Find("hall"));

        // With frequency 1 s, a second wave of 3 rats brings the total to 6.
        Engine.RunSeconds(0.5f);
        Assert.Equal(6, Count("rat(Clone)"));
    }
}
