using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class BuildGapsTests : GameTest
    {
        [Fact]
        public void A_json_tree_written_with_ToString_reads_back_with_Parse()
        {
            JSONClass root = new JSONClass();
            JSONClass products = new JSONClass();
            root.Add("Products", products);
            JSONClass car = new JSONClass();
            car["Quantity"] = new JSONData(2);
            car["Name"] = "say \"hi\" \\ back\n";
            products.Add("CarBuggy", car);
            JSONArray list = new JSONArray();
            list[0] = "a";
            list[1] = new JSONData(true);
            root.Add("List", list);

            JSONNode read = JSON.Parse(root.ToString());

            Assert.Equal(2, read["Products"]["CarBuggy"]["Quantity"].AsInt);
            Assert.Equal("say \"hi\" \\ back\n", (string)read["Products"]["CarBuggy"]["Name"]);
            Assert.Equal(2, read["List"].Count);
            Assert.True(read["List"][1].AsBool);
            Assert.Null((string)read["Missing"]);
            Assert.Equal(root.ToString(), JSON.Parse(root.ToString("")).ToString());
        }

        [Fact]
        public void Parse_rejects_text_that_ends_inside_a_value()
        {
            Assert.Throws<System.FormatException>(() => JSON.Parse("{\"a\":\"b"));
        }

        [Fact]
        public void The_level_tool_reads_zombie_and_obstacle_placeholders_into_the_module_lists()
        {
            GameObject zombie = new GameObject("zombie");
            GameObject barrel = new GameObject("barrel");
            GameObject module = Make("Module", typeof(LevelModuleController), typeof(LevelModuleCreatorHelper));
            LevelModuleController controller = module.GetComponent<LevelModuleController>();
            controller.zombieLifeMultiplier = 3f;

            GameObject far = Child(module, "far", typeof(ZombiePlaceHolder));
            far.transform.localPosition = new Vector3(2, 0, 300);
            ZombiePlaceHolder farZombies = far.GetComponent<ZombiePlaceHolder>();
            farZombies.zombies = new List<GameObject> { zombie, zombie };
            farZombies.spawnArea = new Vector2(4, 6);
            farZombies.lifeMultiplier = 2f;
            GameObject near = Child(module, "near", typeof(ZombiePlaceHolder));
            near.transform.localPosition = new Vector3(0, 0, 100);
            near.GetComponent<ZombiePlaceHolder>().zombies = new List<GameObject> { zombie };
            GameObject obstacle = Child(module, "obstacle", typeof(ObstaclePlaceHolder));
            obstacle.transform.localPosition = new Vector3(-3, 0, 150);
            obstacle.transform.localRotation = Quaternion.Euler(0, 90, 0);
            ObstaclePlaceHolder obstacles = obstacle.GetComponent<ObstaclePlaceHolder>();
            obstacles.obstacles = new List<GameObject> { barrel };
            obstacles.canFlip = true;

            LevelModuleCreatorHelper helper = module.GetComponent<LevelModuleCreatorHelper>();
            helper.ReadZombies();
            helper.ReadObstacles();

            Assert.Equal(2, controller.zombieList.Count);
            Assert.Equal(100f, controller.zombieList[0].position.z);
            Assert.Equal(3f, controller.zombieList[0].lifeMultiplier);
            Assert.Equal(300f, controller.zombieList[1].position.z);
            Assert.Equal(2, controller.zombieList[1].zombies.Count);
            Assert.Equal(new Vector2(4, 6), controller.zombieList[1].spawnArea);
            Assert.Equal(2f, controller.zombieList[1].lifeMultiplier);
            ObstaclePositionDef read = Assert.Single(controller.obstacleList);
            Assert.Equal(new Vector3(-3, 0, 150), read.position);
            Assert.Equal(90f, read.rotation.y, 3);
            Assert.True(read.canFlip);
            Assert.Same(barrel, read.obstacles[0]);
        }

        [Fact]
        public void A_zombie_placeholder_collider_covers_its_spawn_and_move_areas()
        {
            GameObject go = Make("zombies", typeof(ZombiePlaceHolder));
            ZombiePlaceHolder holder = go.GetComponent<ZombiePlaceHolder>();
            holder.spawnArea = new Vector2(4, 10);
            holder.moveBoundsSize = new Vector2(8, 2);

            holder.CreateCollider();

            Assert.Equal(new Vector3(8, 2, 10), go.GetComponent<BoxCollider>().size);
        }
    }
}
