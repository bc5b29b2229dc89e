/// <summary>
/// Exercises PersonalWeapon's mode strategies on a player weapon at the origin: energy shots, the
/// flame cone, mode switching and the scheduled triggers behind damage over time. Each test gets a
/// fresh world and weapon, advances time with Run, then reads health, energy, spawned projectiles
/// and effects.
/// </summary>
public class WeaponTests : World
{
    private readonly PersonalWeapon weapon;
    private readonly HitEntity owner;
    private readonly ConeCollisionChecker cone;

    public WeaponTests()
    {
        weapon = Player(Vector3.zero);
        owner = weapon.WeaponOwner;
        cone = weapon.Muzzle.GetComponent<ConeCollisionChecker>();
    }

    /// <summary>
    /// The weapon's own Projectile object also carries a Projectile component, so it is filtered
    /// out to count only fired shots.
    /// </summary>
    private Projectile[] Shots() =>
        Object.FindObjectsOfType<Projectile>().Where(shot => shot.gameObject != weapon.Projectile).ToArray();

    [Fact]
    public void EnergyShotSendsAPooledProjectileTowardTheAimOrHitsATargetWithinOneUnit()
    {
        var far = Target("Far", new Vector3(0, 1.5f, 10));

        weapon.ModeContext.Attack(owner, cone, 5);

        var shot = Assert.Single(Shots());
        Assert.Equal((weapon.Muzzle.position, new Vector3(0, 0, weapon.ProjectileSpeedRate)), (shot.transform.position, shot.GetComponent<Rigidbody>().velocity));
        Assert.Equal((owner, weapon.Damage, 100f), (shot.Owner, shot.ProjectileDamage, far.Health));

        var direction = new Vector3(1, 0, 1);
        // A second attack inside AttackDelay must leave lastAttackTime unchanged; only after
        // Run(AttackDelay) does the aimed overload fire along (1,0,1).
        float firedAt = weapon.lastAttackTime;
        weapon.ModeContext.Attack(owner, direction, cone, 5);
        Assert.Equal(firedAt, weapon.lastAttackTime);
        Run(weapon.AttackDelay);
        weapon.ModeContext.Attack(owner, direction, cone, 5);
        Assert.True(Vector3.Angle(direction, Shots()[1].GetComponent<Rigidbody>().velocity) < 0.1f);

        var near = Target("Near", new Vector3(0, 1.5f, 1.2f));
        var beside = Target("Beside", new Vector3(1, 1.5f, 0.7f));
        Run(weapon.AttackDelay);
        weapon.ModeContext.Attack(owner, cone, 5);
        // Shots stays at 2, so this attack spawns no projectile: Near drops 30 to 70 and Beside 20
        // to 80, while Far stays at 100.
        Assert.Equal((2, 70f, 80f, 100f), (Shots().Length, near.Health, beside.Health, far.Health));
        // The newest explosion sits at Beside's depth, z 0.7, to four decimals.
        Assert.Equal(0.7f, Object.FindObjectsOfType<Game.Effects.ExplosionBase>().Last().transform.position.z, 4);
    }

    [Fact]
    public void SetModeSwitchesTheStrategyAndTellsSubscribers()
    {
        var told = new List<int>();
        weapon.ModeContext.SubscribeOnModeSwitch(told.Add);

        weapon.ModeContext.SetMode(1);

        Assert.IsType<PersonalWeaponFire>(weapon.ModeContext.CurrentStrategy);
        Assert.Equal((1, 1), (weapon.ModeContext.GetMode(), Assert.Single(told)));
    }

    [Fact]
    public void FlameBurnsWhatIsInTheConeWhileEnergyLastsAndTheWeaponIsCurrent()
    {
        var burning = Target("InCone", new Vector3(0, 1.5f, 4));
        var aside = Target("Aside", new Vector3(8, 1.5f, 2));
        var flame = weapon.VfxContainer.gameObject;
        weapon.ModeContext.SetMode(1);

        weapon.ModeContext.Attack(owner, cone, 2);
        // One frame past AttackFlameDelay the flame is on with EnergyCurrent at 1, and the cone
        // target already carries a FireViewController.
        Run(weapon.AttackFlameDelay + FrameTime);
        Assert.Equal((true, 1), (flame.activeSelf, weapon.EnergyCurrent));
        Assert.NotNull(burning.gameObject.GetComponentInChildren<FireViewController>(false));
        // Two more seconds drain energy to 0, hide the flame and clear FlameAttackCoroutine.
        Run(2);
        Assert.Equal((false, 0, null), (flame.activeSelf, weapon.EnergyCurrent, weapon.FlameAttackCoroutine));
        Run(6);
        // Only the cone target burns, ending at 100 - 2*2*20 = 20, while the owner and the target
        // at x 8 keep full health.
        Assert.Equal((100f - 2 * 2 * 20, 100f, 100f), (burning.Health, aside.Health, owner.Health));
        Assert.Single(Object.FindObjectsOfType<FireViewController>());

        weapon.EnergyCurrent = 10;
        weapon.ModeContext.Attack(owner, cone, 2);
        Run(1);
        // Making another weapon current mid-flame turns the flame off with EnergyCurrent left at
        // 9.
        PlayerManager.Instance.WeaponController.CurrentWeapon = new GameObject("Other").AddComponent<PersonalWeapon>();
        Run(1);
        Assert.Equal((false, 9), (flame.activeSelf, weapon.EnergyCurrent));
    }

    [Fact]
    public void TriggerTicksItsLifespanPeriodApartAndFinishesOnceAlsoWhenItsTargetIsGone()
    {
        var targets = new[] { Target("Burning", Vector3.zero), Target("Hidden", Vector3.zero), Target("Destroyed", Vector3.zero) };
        var ticks = new List<(string name, int tick, float time)>();
        int finished = 0;
        // Each target gets 20 ticks 0.3 s apart, and every trigger increments finished when it
        // ends.
        var triggers = Scheduler.Instance.Enqueue(new TriggerContext<HitEntity>(targets, (target, tick) => ticks.Add((target.name, tick, Time.time))), 20, 0.3f).ToList();
        triggers.ForEach(trigger => trigger.SubscribeOnFinish(() => finished++));
        Run(0.5f);

        targets[1].gameObject.SetActive(false);
        Object.Destroy(targets[2].gameObject);
        Run(7);
        // By 7.5 s the 20 ticks (about 5.7 s) are over, so this extra InvokeEndAction must leave
        // finished at 3.
        triggers[0].InvokeEndAction();

        var burning = ticks.Where(tick => tick.name == "Burning").ToList();
        Assert.Equal(Enumerable.Range(0, 20), burning.Select(tick => tick.tick));
        Assert.InRange(burning.Last().time - burning[0].time, 19 * 0.3f, 19 * (0.3f + FrameTime));
        // Hidden and Destroyed log 4 ticks between them, and each of the three triggers finishes
        // exactly once.
        Assert.Equal((4, 3), (ticks.Count - 20, finished));
        Assert.Null(targets[0].GetComponent<TimedTrigger>());
    }
}
