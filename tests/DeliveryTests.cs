/*
 * Checks the end of a delivery: the park spot's prompt, the pay and experience the job gives, the
 * level-up animation on the job done panel, and what is reset after Continue. Each test starts
 * from a saved game with the job's trailer hitched and reads the results back from Prefs and the
 * UI text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeliveryTests : GameTest
{
    const string Content = "UI/JobDone/Panel/Content/";
    static JobFunctions JobDone => Go("UI").transform.Find("JobDone").GetComponent<JobFunctions>();

    [Fact]
    public void TheParkPanelShowsTheAskedPart()
    {
        // Each park mode shows only its own part: slider, wrong and button make Slider, Wrong and
        // Button appear, while the other two stay absent.
        Start(Hitched);
        foreach (var (item, shown) in new[] { ("slider", "Slider"), ("wrong", "Wrong"), ("button", "Button") })
        {
            JobDone.ShowParkUi(item);
            foreach (var part in new[] { "Slider", "Wrong", "Button" })
                Assert.Equal(part == shown, Go("UI/Autopark/Bg/" + part) != null);
        }
    }

    [Fact]
    public void ParkingPaysTheJobAndAnimatesTheLevelGained()
    {
        Start(Hitched.With("Money=1000", "Xp=900", "TrailerDamage=0.5", "CurrentCity=Ankara"));
        // The park spot offers the slider to the trailer, as the enter command does, and not to the truck.
        var spot = Go("Areas/DeliverAreas/Ankara/ParkSpot(Clone)");
        var trailer = Get<Collider>("Truck/CurtainSide");
        spot.SendMessage("OnTriggerEnter", Get<Collider>("Truck/Renault"));
        Assert.Null(Go("UI/Autopark"));
        spot.SendMessage("OnTriggerEnter", trailer);
        spot.SendMessage("OnTriggerExit", trailer);
        Assert.Null(Go("UI/Autopark"));
        spot.SendMessage("OnTriggerEnter", trailer);
        Click("UI/Autopark/Bg/Slider");
        Assert.Equal(6500, Prefs.Money);
        Assert.Equal(5500, Prefs.MoneyEarnt);
        // Pay adds up as 6,000 reward + 100 park − 600 damage = 5,500 on top of the 1,000 held,
        // giving 6,500; experience as 1,000 + 100 − 200 = 900.
        Assert.Equal(new[] { "$6,000", "$100", "-$600", "$5,500", "1,000 XP", "100 XP", "-200 XP", "900 XP" },
            new[] { "Reward", "Park", "Damage", "Total", "RewardXP", "ParkXP", "DamageXP", "TotalXP" }.Select(p => Text(Content + p)));
        // 900 held + 900 earned = 1,800, which passes the first level and leaves 800 towards the
        // next.
        Assert.Equal((2, 800), (Prefs.Level, Prefs.Xp));
        Assert.Equal(1, Prefs.CompetedJobs);
        Assert.InRange(Prefs.DistanceDriven, 590, 609);
        Assert.Equal(1, Prefs.TrailerDamage);
        Assert.Equal(0, Prefs.Job.JobID);
        Assert.False(Prefs.IsTrailerContacted);
        Assert.Null(Go("UI/Autopark"));
        Assert.True(Go("Map").transform.Find("Cities/Ankara/AnkaraRepair/Jobs").gameObject.activeSelf);
        Assert.Equal(Truck.transform.position, Prefs.LastPosition);

        Assert.Equal("Lvl 1", Text("UI/JobDone/Panel/Top/Lvl"));
        var engineSound = Truck.AddComponent<AudioSource>();
        // Six seconds let the level-up animation finish; meanwhile the game runs slowed down and
        // the engine sound is muted.
        EngineHost.Run(6);
        Assert.Equal(0.02f, Time.timeScale);
        Assert.True(engineSound.mute);
        Assert.Equal("Lvl 2", Text("UI/JobDone/Panel/Top/Lvl"));
        Assert.Equal("800 / 2000", Text("UI/JobDone/Panel/Top/XP"));
        // The ring fills by the share of the level reached: 800 / 2000 = 0.4.
        Assert.Equal(0.4f, Get<Image>("UI/JobDone/Panel/Top/Logo/Ring").fillAmount, 1);

        Click("UI/JobDone/Panel/Continue");
        EngineHost.Step(1 / 60f);
        Assert.Null(GameObject.FindWithTag("Trailer"));
        Assert.Null(Go("UI/JobDone"));
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.False(engineSound.mute);
    }

    [Fact]
    public void AutoParkDropsTheBonusAndAWreckedTrailerCostsAFifthOverSeveralLevels()
    {
        Start(Hitched.With("Xp=900", "JobReward=18000", "TrailerDamage=-1"));
        JobDone.AutoPark(true);
        // A damage of -1 costs a fifth of the reward, 18,000 − 3,600, and auto parking gives no
        // park bonus, which is shown as a dash.
        Assert.Equal(18000 - 3600, Prefs.Money);
        Assert.Equal("-", Text(Content + "Park"));
        Assert.Equal("-", Text(Content + "ParkXP"));
        Assert.Equal("-1,200 XP", Text(Content + "DamageXP"));
        Assert.Equal((3, 700), (Prefs.Level, Prefs.Xp));
    }
}
