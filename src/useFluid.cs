/*
 * Simulates a 2D grid fluid and paints its density into a RawImage window that follows the camera.
 * Velocity and density live in flat arrays of (GridWidth+2)×(GridHeight+2) cells, whose outer ring
 * holds boundary values. Each unpaused frame, Update writes sources from the player and enemy
 * transforms, advances velocity (VelStep), carries density along it (DensStep) and draws the
 * visible rows. At low frame rates these stages are spread over two or three frames. Start runs
 * ClearData first and sets Nadd2, the row stride the solver uses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class useFluid : MonoBehaviour
{
    
    public RawImage raw;
    public int  GridWidth;
	public int  GridHeight;
	public float diff; 
	public float visc ;
    public float force = 5f;
    public float forceEnemy = 1f;
    public float source = 100f;
    public Texture2D DensityTexture;
    public Color[] _colors;
    /// <summary>
    /// Each source's position at its last emission; the movement since then gives the injected
    /// velocity.
    /// </summary>
    Vector3[] _pos0;

    public int    NbEnergySourceMax;
    /// <summary>
    /// The 0-suffixed arrays hold this cycle's sources on input and serve as scratch during the
    /// steps.
    /// </summary>
    float[] _u, _u0, _v, _v0,_dens0;
    public float[] _dens;
    public Transform[] tEnergySources;
    public float[] lapsEnergySources;
    public bool[] bEnergySources;
    public Transform tcamera;
    /// <summary>
    /// Frames per simulation cycle, 1, 2 or 3, chosen in Update from the average frame rate.
    /// </summary>
    public int interval = 1;
    public int idLinePlayer;
    public int idLineScroll;
    public int idLineRef;

    #region animCuvres
    public AnimationCurve animR;
    public AnimationCurve animG;
    public AnimationCurve animB;

    #endregion

    /// <summary>
    /// Row stride (GridWidth + 2) for the solver loops; it stays 0 until Start sets it.
    /// </summary>
    int Nadd2;
    public string showme;


    /// <summary>
    /// CellX, CellY and k are scratch cell coordinates and the index written by GetFromInput; CellX
    /// also serves there as the clearing loop counter.
    /// </summary>
    public int CellX;
    public int CellY;
    int k;
    public Vector3 pos;

    /// <summary>
    /// World-space corners mapped onto the grid: tPosMin is cell 0 and tPosMax is cell GridWidth or
    /// GridHeight.
    /// </summary>
    public Transform tPosMin;
    public Transform tPosMax;
    public int myTimeFrameCount;
    public float avgFrameRate;

    /// <summary>
    /// Set to waitDebriefStart after the player's first in-range input pass, so the
    /// entry-to-debrief test in GetFromInput can only hold before that pass.
    /// </summary>
    engine._GameSateFSM oldState;

    private void Start ()
	{
		ClearData();

        // The texture holds a third of the grid's rows; the draw methods fill it with the window
        // near the camera.
        DensityTexture = new Texture2D(GridWidth, GridHeight/3, TextureFormat.ARGB32, false);
        raw.color = new Color(1, 1, 1, 1);

		raw.texture = DensityTexture;

        lapsEnergySources = new float[tEnergySources.Length];
        bEnergySources = new bool[tEnergySources.Length];
        // Each enemy source starts in its emitting state (flag false) with a random 0.1–0.3 s
        // timer.
        for (int i =0; i!= lapsEnergySources.Length;i++) { lapsEnergySources[i] = UnityEngine.Random.Range(0.1f,0.3f); bEnergySources[i] = false; }

        showme = raw.texture.texelSize.ToString();
        raw.texture.filterMode = FilterMode.Point;//pour que les angles soient francs

        // Set after ClearData; solver code that indexes with Nadd2 must not run before Start.
        Nadd2 = GridWidth + 2;

    }
    private void ClearData()
    {
        // Allocates every grid array with its boundary ring, plus one _pos0 slot per source up to
        // NbEnergySourceMax (at least one), seeded from tEnergySources where entries exist.
        int numberElements = (GridWidth + 2) * (GridHeight + 2);
       
        _u = new float[numberElements];
        _u0 = new float[numberElements];
        _v = new float[numberElements];
        _v0 = new float[numberElements];
        _dens = new float[numberElements];
        _dens0 = new float[numberElements];
        if (NbEnergySourceMax <= 0) NbEnergySourceMax = 1;
        _pos0 = new Vector3[NbEnergySourceMax];
        for (int i = 0; i < NbEnergySourceMax; i++)
        {
            if (tEnergySources.Length == 0) break;
            if (i > tEnergySources.Length - 1) break;
            _pos0[i] = tEnergySources[i].position;
        }

        // One color per visible texel, row-major, for the third of the rows that gets drawn.
        _colors = new Color[GridWidth * GridHeight / 3];

        for (int i = 0; i < numberElements; i++)
        {
            _u[i] = _u0[i] = _v[i] = _v0[i] = _dens[i] = _dens0[i] = 0f;
        }
        myTimeFrameCount = 0;
    }



    // Update is called once per frame
    void Update()
    {        
        // The pause states freeze the simulation and leave the last drawn texture on screen.
        if (   engine._GameState == engine._GameSateFSM.Pause) return;
        if (engine._GameState == engine._GameSateFSM.Pausing) return;
        if (engine._GameState == engine._GameSateFSM.UnPause) return;

        // Average since startup rather than the current rate, so interval reacts slowly; below 25
        // fps one cycle spans three frames.
        avgFrameRate = Time.frameCount / Time.time;
        if (avgFrameRate < 25f ) interval = 3;
        else if (avgFrameRate < 30f) interval = 2;
        else interval = 1;

        // The solver's time step is ten times the frame time, about 0.167 at 60 fps.
        float dt = 10f*Time.deltaTime;

        // With interval 3, frames 0, 3, 6… read input and step velocity, frames 1, 4… step density
        // and frames 2, 5… draw.
        if (interval == 1|| myTimeFrameCount% interval == 0 )  GetFromInput(_dens0, _u0, _v0);

        if (interval == 1 || myTimeFrameCount % interval == 0) VelStep(ref _u, ref _v, ref _u0, ref _v0, visc, dt);
        if (interval == 1 || myTimeFrameCount % interval == 1) DensStep(ref _dens, ref _dens0, ref _u, ref _v, diff, dt);
        // With interval 2, myTimeFrameCount % 2 never equals 2, so drawing keys on Unity's own
        // frame count being odd.
        if (interval == 1 || myTimeFrameCount % interval == 2 || Time.frameCount % interval == 1 && interval == 2) {
            // Before the debrief state each draw also fades density by 4%; afterwards it draws
            // without fading.
            if (engine._GameState < engine._GameSateFSM.waitDebriefStart) DrawDensity();
            else DrawDensityNoDamp(); 
        }
        myTimeFrameCount++;
    }

    public float lightR;
    public float lightG;
    public float lightB;
    private void GetFromInput(float[] d, float[] u, float[] v)
    {

        // Every source array, borders included, is zeroed first, so a source lasts only one
        // simulation cycle.
        int numberElements = (GridWidth + 2) * (GridHeight + 2);

        for (CellX = 0; CellX < numberElements; CellX++)
        {
            u[CellX] = v[CellX] = d[CellX] = 0.0f;
        }
        // Index 0 is the player; the others are enemy sources. tEnergySources must hold at least
        // NbEnergySourceMax entries, because entry idSource is read without a check.
        for (int idSource = 0; idSource < NbEnergySourceMax; idSource++)
        {
           

            if (idSource == 0)
            {
                // Each personality shifts the emission point vertically in world units before it
                // is mapped to a cell.
                pos = new Vector3(tEnergySources[0].position.x, tEnergySources[0].position.y, tEnergySources[0].position.z);

                //selon les perso je n'ai pas le même effet
                switch (engine._Personnality)
                {
                    case engine._JanusPERSO.Janus:
                        pos += new Vector3(0f, 8f, 0f);
                        break;
                    case engine._JanusPERSO.James:
                        pos += new Vector3(0f, -4f, 0f);
                        break;
                    case engine._JanusPERSO.Janyce:
                        pos += new Vector3(0f, -12f, 0f);
                        break;
                    default:
                        pos += new Vector3(0f, 4f, 0f);
                        break;
                }

                // Maps world x between tPosMin and tPosMax onto 0..GridWidth. For example,
                // GridWidth 64 and x halfway gives 32. Cells left of the middle then move right by
                // one, or two in the left quarter. Cells right of the middle move left by one, or
                // two in the right quarter.
                CellX = Mathf.CeilToInt(GridWidth * (pos.x - tPosMin.position.x) / (tPosMax.position.x - tPosMin.position.x));
                if (CellX < GridWidth / 2)
                {
                    CellX++;
                    if (CellX < GridWidth / 4) CellX++;
                }
                else if (CellX > GridWidth / 2)
                {
                    CellX--;
                    if (CellX > GridWidth * 3 / 4) CellX--;
                }
                // CellY here is one less than the ceiling, unlike in the enemy mapping below.
                CellY = Mathf.CeilToInt(GridHeight * (pos.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y)) - 1;

                if (CellX >= 0 && CellX < GridWidth && CellY >= 0 && CellY < GridHeight)
                {
                    k = CellX + (GridWidth + 2) * CellY;

                    // Emission happens while the mouse is held or from the debrief state on, and
                    // it sets engine._targetEngineCurve to 1.
                    if (engine._GameState >= engine._GameSateFSM.waitDebriefStart || Input.GetMouseButton(0))
                    {
                        engine._targetEngineCurve = 1f;
                        // On the press frame, or on the first entry into debrief, only the
                        // reference position is stored and the rest of this source is skipped, so
                        // no jump from an old position is injected.
                        if ((oldState < engine._GameSateFSM.waitDebriefStart && engine._GameState >= engine._GameSateFSM.waitDebriefStart) || Input.GetMouseButtonDown(0))
                        {
                            _pos0[0] = pos;
                            continue;
                        }
                        else
                        {
                            u[k] = force * (pos.x - _pos0[0].x+ UnityEngine.Random.Range(-2.5f,2.5f));
                            // The vertical push is force times the negated movement, unless the
                            // jittered movement is negative: moving up 1 unit with no jitter gives
                            // -force, and moving down 1 also gives -force.
                            if ((pos.y - _pos0[0].y)+ UnityEngine.Random.Range(-2.5f, 2.5f) < 0) v[k] = force * (pos.y - _pos0[0].y); else
                                v[k] = force * (_pos0[0].y - pos.y);
                        }
                    }
                    else
                    {
                        // With no input the value drains at 1 per second and stops at 0.
                        engine._targetEngineCurve -= Time.deltaTime * 1f;  //se décharge
                        if (engine._targetEngineCurve < 0f) engine._targetEngineCurve = 0f;
                    }
                    oldState = engine._GameSateFSM.waitDebriefStart;
                    if ( engine._GameState >= engine._GameSateFSM.waitDebriefStart || Input.GetMouseButton(0)) d[k] = this.source;

                    _pos0[0] = pos;
                }

            }
            else
            {
                // Each enemy timer flips its flag every 0.1–0.3 s, and the source emits only while
                // the flag is false, which gives a stuttering jet.
                lapsEnergySources[idSource] -= Time.deltaTime;
                if (lapsEnergySources[idSource] <= 0f)
                {
                    lapsEnergySources[idSource] = UnityEngine.Random.Range(0.1f, 0.3f);
                    bEnergySources[idSource] = !bEnergySources[idSource];
                }
                if (!bEnergySources[idSource])
                {
                    pos = tEnergySources[idSource].position;
                    CellX = Mathf.CeilToInt(GridWidth * (tEnergySources[idSource].position.x - tPosMin.position.x) / (tPosMax.position.x - tPosMin.position.x)) ;
                    CellY = Mathf.CeilToInt(GridHeight * (tEnergySources[idSource].position.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y)) ;
                    if (CellX >= 0 && CellX < GridWidth && CellY >= 0 && CellY < GridHeight)
                    {
                        k = CellX + (GridWidth + 2) * CellY;


                        // Velocity points opposite to the source's motion since its last emission,
                        // scaled by forceEnemy.
                        u[k] = forceEnemy * (_pos0[idSource].x - pos.x);
                        v[k] = forceEnemy * (_pos0[idSource].y - pos.y);
                        d[k] = this.source;

                        _pos0[idSource] = pos;
                    }

                }
            }
        }
    }

    private void DrawDensity()
    {
        // Camera row in grid units; the drawn window starts 64 rows below it, no lower than row 0,
        // and spans GridHeight/3 rows.
        idLineScroll = Mathf.CeilToInt(GridHeight * (tcamera.position.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y));
        idLinePlayer = Mathf.CeilToInt(GridHeight * (tEnergySources[0].position.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y));
        idLineRef = (idLineScroll - 64);
        if (idLineRef < 0) idLineRef = 0;
        int idCell;
        float alpha, value;
        // Goes column by column through every row; each row inside the window writes one pixel at
        // _colors[j], and j moves up one texture row per visible grid row.
        for (int i = 0; i < GridWidth; i++)
        {
            int nj = 0;
            int j = i;
            for (; nj < GridHeight; nj++)
            {
                idCell = (i + 1) + (GridWidth + 2) * (nj + 1);
                // Fades every interior cell, visible or not, by 4% per draw.
                _dens[idCell] *= 0.96f;
                if (nj >= idLineRef && nj < idLineRef + GridHeight / 3)
                {
                    value = _dens[idCell];

                    // Alpha maps density 0.1..1.1 onto 0..1 and rounds up to tenths, e.g. 0.34 →
                    // 0.24 → 0.3; anything below 0.1 gives 0.
                    alpha = Mathf.Clamp(value, 0.1f, 1.0f + 0.1f) - 0.1f; alpha = Mathf.CeilToInt(alpha * 10f) / 10f;
                    // Above 1 the curve input turns back down, from 0.875 just past density 1 to
                    // 0.5 at density 4 and beyond, e.g. 2 → 0.75.
                    if (value > 1f) value = 1f - 0.125f * Mathf.Clamp(value, 1f, 1f + 3f);

                    _colors[j] = new Color(animR.Evaluate(value), animG.Evaluate(value), animB.Evaluate(value), alpha);

                    j += GridWidth;
                }
            }
        }
        DensityTexture.SetPixels(_colors);
        DensityTexture.Apply();
    }

    private void DrawDensityNoDamp()
    {
        // Same window and color mapping as DrawDensity, but densities keep their values.
        idLineScroll = Mathf.CeilToInt(GridHeight * (tcamera.position.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y));
        idLinePlayer = Mathf.CeilToInt(GridHeight * (tEnergySources[0].position.y - tPosMin.position.y) / (tPosMax.position.y - tPosMin.position.y));
        idLineRef = (idLineScroll - 64);
        if (idLineRef < 0) idLineRef = 0;
        int idCell;
        float alpha, value;
        for (int i = 0; i < GridWidth; i++)
        {
            int nj = 0;
            int j = i;
            for (; nj < GridHeight; nj++)
            {
                idCell = (i + 1) + (GridWidth + 2) * (nj + 1);
                
                if (nj >= idLineRef && nj < idLineRef + GridHeight / 3)
                {
                    value = _dens[idCell];

                    alpha = Mathf.Clamp(value, 0.1f, 1.0f + 0.1f) - 0.1f; alpha = Mathf.CeilToInt(alpha * 10f) / 10f;
                    if (value > 1f) value = 1f - 0.125f * Mathf.Clamp(value, 1f, 1f + 3f);

                    _colors[j] = new Color(animR.Evaluate(value), animG.Evaluate(value), animB.Evaluate(value), alpha);

                    j += GridWidth;
                }
            }
        }
        DensityTexture.SetPixels(_colors);
        DensityTexture.Apply();
    }

    public void VelStep(ref float[] u, ref float[] v, ref float[] u0, ref float[] v0, float visc, float dt)
    {
        // Adds this cycle's sources, diffuses, projects out divergence, advects velocity along
        // itself, then projects again.
        AddSource(ref u, ref u0, dt);
        AddSource(ref v, ref v0, dt);

        // These ref arguments forward the fields, so Swap exchanges the fields themselves; each
        // pair is swapped twice in this method, so _u and _u0 end on their starting arrays.
        Swap(ref u0,ref u); Diffuse(1, ref u, ref u0, visc, dt);
        Swap(ref v0, ref v); Diffuse(2, ref v, ref v0, visc, dt);

        Project(ref u, ref v, ref u0, ref v0);

        Swap(ref u0, ref u);
        Swap(ref v0, ref v);

        // After the swap, u0 and v0 hold the projected velocity, which both advections trace back
        // along.
        Advect(1, ref u, ref u0, ref u0, ref v0,dt);
        Advect(2, ref v, ref v0, ref u0, ref v0, dt);

        Project(ref u, ref v, ref u0, ref v0);

    }

    // 1ステップ実行する関数
    public void DensStep(ref float[] x, ref float[] x0, ref float[] u, ref float[] v, float diff, float dt)
    {
        // Density is added, diffused, then advected with the velocity left by the last VelStep;
        // its two swaps likewise restore the fields.
        AddSource(ref x, ref x0,dt);
        Swap(ref x0, ref x);
        Diffuse(0, ref x, ref x0, diff,dt);
        Swap(ref x0, ref x);

        Advect(0, ref x, ref x0, ref u, ref v,dt);
    }


    // reference swapper
    private void Swap(ref float[] x,ref float[] x0)
    {
        // Exchanges the array references; with ref-forwarded arguments this reaches the caller's
        // fields.
        float[] r = x0;
        x0 = x;
        x = r;

    }
    
    // adds source into x with dt
    private void AddSource(ref float[] x, ref float[] s, float dt)
    {
        // Runs over every cell, borders included, as x += dt·s; e.g. a source of 100 at dt 0.167
        // adds about 16.7.
        int size = (GridWidth + 2) * (GridHeight + 2);

        for (int idCell = 0; idCell < size; idCell++)
        {
            x[idCell] += dt*s[idCell];
        }
    }

    // applies boundary condisitions
    void SetBnd (int b, ref float[] x)
    {
        // b picks the wall rule: 1 negates u across the left and right walls, 2 negates v across
        // the bottom and top, and 0 copies the neighboring interior value.
        int rowLength = GridWidth + 2;
        for (int j = 1; j <= GridHeight; j++)
        {
            x[rowLength * j] = b == 1 ? -x[1 + rowLength * j] : x[1 + rowLength * j];
            x[GridWidth + 1 + rowLength * j] = b == 1 ? -x[GridWidth + rowLength * j] : x[GridWidth + rowLength * j];
        }
        for (int i = 1; i <= GridWidth; i++)
        {
            x[i] = b == 2 ? -x[i + rowLength] : x[i + rowLength];
            x[i + rowLength * (GridHeight + 1)] = b == 2 ? -x[i + rowLength * GridHeight] : x[i + rowLength * GridHeight];
        }
        // Each corner is the mean of its two edge neighbors, so it is set after the edges it
        // reads.
        x[0] = 0.5f * (x[1] + x[rowLength]);
        x[0 + rowLength * (GridHeight + 1)] = 0.5f * (x[1 + rowLength * (GridHeight + 1)] + x[0 + rowLength * (GridHeight)]);
        x[GridWidth + 1] = 0.5f * (x[GridWidth] + x[GridWidth + 1 + rowLength]);
        x[GridWidth + 1 + rowLength * (GridHeight + 1)] = 0.5f * (x[GridWidth + rowLength * (GridHeight + 1)] + x[GridWidth + 1 + rowLength * GridHeight]);
    }

    // ガウスザイデル法による反復計算
    private void LinSolve(int b, ref float[] x, ref float[] x0, float a, float c)
    {
        int idCell;
        float cReciprocal = 1f / c;

        // Two Gauss–Seidel sweeps that update in place, so each cell already sees this sweep's new
        // left and lower neighbors; boundaries are refreshed after each sweep.
        for (int k = 0; k < 2; k++)
        {
            for (int i = 1; i <= GridWidth; i++)
            {
                for (int j = 1; j <= GridHeight; j++)
                {
                    idCell = i + Nadd2 * j;
                    x[idCell] = (x0[idCell] + a * (x[i - 1 + Nadd2 * j] + x[i + 1 + Nadd2 * j] + x[i + Nadd2 * (j - 1)] + x[i + Nadd2 * (j + 1)])) * cReciprocal;
                }
            }
            SetBnd(b, ref x);
        }
    }

    // 拡散を計算
    private void Diffuse( int b, ref float[] x,ref float[] x0, float diff, float dt)
    {
        // a scales the neighbor coupling by cell count; e.g. dt 0.167 and diff 0.0001 on a 64×64
        // grid give a ≈ 0.068, with c = 1 + 4a.
        float a = dt * diff * (this.GridWidth) * (this.GridHeight);
        LinSolve(b, ref x, ref x0, a, 1 + 4 * a);
    }

    // 移流させる
    private void Advect (int b, ref float[] d, ref float[] d0, ref float[] u, ref float[] v, float dt)
    {
        int i0, j0, i1, j1;
        float x, y, s0, t0, s1, t1;

        // The back-trace distance uses GridWidth for both axes.
        float dt0 = dt * this.GridWidth;

        {
            int idCell;
            for (int i = 1; i <= GridWidth; i++)
            {
                for (int j = 1; j <= GridHeight; j ++)
                {

                    idCell = i + (GridWidth + 2) * j;
                    
                    // Looks back from cell (i, j) along the velocity and samples there; e.g. i 10,
                    // u 0.01 and dt0 10.24 give x 9.8976, which blends cells 9 and 10 with weights
                    // 0.1024 and 0.8976.
                    x = i - dt0 * u[idCell]; y = j - dt0 * v[idCell];

                    // Clamping to 0.5..N+0.5 keeps i1 and j1 within the border ring.
                    if (x < 0.5f) x = 0.5f;
                    if (x > GridWidth + 0.5f) x = GridWidth + 0.5f; i0 = (int)x; i1 = i0 + 1;
                    if (y < 0.5f) y = 0.5f; if (y > GridHeight + 0.5f) y = GridHeight + 0.5f; j0 = (int)y; j1 = j0 + 1;
                    

                    s1 = x - i0; s0 = 1 - s1;
                    t1 = y - j0; t0 = 1 - t1;

                    d[idCell] = s0 * (t0*d0[i0 + Nadd2*j0]+ t1* d0[i0 + Nadd2 * j1]) + s1 * (t0 * d0[i1 + Nadd2 * j0] + t1 * d0[i1 + Nadd2 * j1]);

                }
            }
        }
        SetBnd (b,ref d);
    }

    // Helmholtz-Hodge分解する
    private void Project(ref float[] u, ref float[] v, ref float[] p, ref float[] div)
    {
        int i, j;
        // Divergence by central differences, scaled by the reciprocal of the mean grid size.
        float meanSizeReciprocal = 1f/((GridWidth + GridHeight) * 0.5f);
        for (i = 1; i <= GridWidth; i ++)
        {
            for (j = 1; j <= GridHeight; j ++)
            {
                div[i + Nadd2 * j] = -0.5f * (u[i + 1 + Nadd2 * j] - u[i - 1 + Nadd2 * j]
                    + v[i + Nadd2 * (j + 1)] - v[i + Nadd2 * (j - 1)]) * meanSizeReciprocal;
                // Pressure restarts at zero for each projection, before the two-sweep solve with a
                // = 1 and c = 4.
                p[i + Nadd2 * j] = 0;
            }
        }

        SetBnd(0, ref div);
        SetBnd(0, ref p);
        LinSolve(0, ref p, ref div, 1, 4);

        // The pressure gradient is subtracted with a scale of 5·GridWidth.
        float n = 5* GridWidth;
        {
            int idCell;

            for (i = 1; i <= GridWidth; i ++)
            {
                for (j = 1; j <= GridHeight; j++)
                {
                    idCell = i + Nadd2 * j;
                    u[idCell] -= n* (  p[i + 1 + (GridWidth + 2) * j] - p[i - 1 + (GridWidth + 2) * j] );
                    v[idCell] -= n * ( p[i + (GridWidth + 2) * (j + 1)] - p[i + (GridWidth + 2) * (j - 1)] );
                }
            }
        }

        // The walls reflect the normal velocity component after the correction.
        SetBnd(1, ref u);
        SetBnd(2, ref v);
    }


}
