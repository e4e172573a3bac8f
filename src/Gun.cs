/*
 * Tracks ammunition as a loaded count of at most eight plus a reserve, and fires with sound,
 * muzzle flash and a short cooldown. Start gathers every Enemy under the object tagged Objects,
 * applies an optional ammo setting and fills the load. Each successful Shoot spends one round,
 * alerts other enemies within 18 units and runs a coroutine that blocks further shots for about
 * 0.21 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Gun : MonoBehaviour {

    public int _Ammo;
    int _AmmoBackup;

    public AudioClip _Shoot_1;
    public AudioClip _Shoot_2;
    public AudioClip _Shoot_3;
    public AudioClip _Empty;
    public AudioClip _Reload;

    public ParticleSystem _MuzzleFlash;
    public Text _AmmoText;

    public bool _GunCooldown;
    public bool _Active;

    Renderer _Renderer;
    AudioSource _AudSource;

    Enemy[] _Enemies;

    int _ShotSndRNG;

    void Start() {

        GameObject _GO = GameObject.FindWithTag("Objects");
        _Enemies = _GO.GetComponentsInChildren<Enemy>();
        _Renderer = GetComponent<Renderer>();
        _AudSource = GetComponent<AudioSource>();

        GameObject _GOSettings = GameObject.FindGameObjectWithTag("Settings");

        if (_GOSettings != null) {
            Settings _Settings = _GOSettings.GetComponent<Settings>();

            // A positive setting replaces all ammo, and zero or less keeps the inspector value.
            int _SettingsAmmo = _Settings._Ammunition;

            if (_SettingsAmmo > 0) {
                SetAmmo(_SettingsAmmo);
            }
        }

        UpdateAmmo();
    }

    public bool Shoot(Enemy _Enemy) {

        if (!_GunCooldown) {

            // With 1 loaded and 5 in reserve, firing drops the load to 0 and UpdateAmmo then loads
            // all 5, shown as 5/0.
            if (_Ammo > 0) {
                _Ammo -= 1;

                UpdateAmmo();

                AlarmEnemiesNearby(_Enemy);
                StartCoroutine(ShootRoutine());
                return true;
            } else if (_AmmoBackup > 0) {
                _AmmoBackup -= 1;

                UpdateAmmo();

                AlarmEnemiesNearby(_Enemy);
                StartCoroutine(ShootRoutine());

                return true;
            } else { // NO AMMO.
                PlayAudio(_Empty);
                return false;
            }

        }

        // A shot during cooldown returns false without the empty click.
        return false;
    }

    public void AddAmmo(int _Amount) {
        PlayAudio(_Reload);
        // Added rounds go to the reserve and only reach the load once it is empty.
        _AmmoBackup += _Amount;

        UpdateAmmo();
    }

    public int GetAmmo() {
        return _Ammo + _AmmoBackup;
    }

    public void SetAmmo(int _Amount) {
        // Emptying the load first lets UpdateAmmo rebuild it from the new total, so 20 becomes 8
        // loaded and 12 in reserve.
        _Ammo = 0;
        _AmmoBackup = _Amount;

        UpdateAmmo();
    }

    void UpdateAmmo() {
        if (_Ammo <= 0 && _AmmoBackup > 0) {
            if (_AmmoBackup > 8) {
                _Ammo = 8;
                _AmmoBackup -= 8;
            } else {
                _Ammo = _AmmoBackup;
                _AmmoBackup = 0;
            }
        }

        UpdateAmmoText();
    }

    void UpdateAmmoText() {
        if (_AmmoText != null) {
            _AmmoText.text = _Ammo + "/" + _AmmoBackup;
        }
    }

    IEnumerator ShootRoutine() {
        _GunCooldown = true;

        int _RNG = Random.Range(0, 3);
        // The first shot can never pick index 0, since _ShotSndRNG starts at 0.
        while (_RNG == _ShotSndRNG) {
            _RNG = Random.Range(0, 3);
        }

        _ShotSndRNG = _RNG;

        if (_RNG == 0) {
            PlayAudio(_Shoot_1);
        } else if (_RNG == 1) {
            PlayAudio(_Shoot_2);
        } else {
            PlayAudio(_Shoot_3);
        }

        if (_MuzzleFlash) {
            _MuzzleFlash.Play();
        }

        // The flash shows for 0.16 seconds and the gun stays blocked 0.05 seconds longer, 0.21
        // seconds between shots in all.
        yield return new WaitForSeconds(0.16f);

        if (_MuzzleFlash) {
            _MuzzleFlash.Stop();
        }

        yield return new WaitForSeconds(0.05f);

        _GunCooldown = false;

        yield return null;
    }

    public void Activate() {
        _Active = true;

        if (_Renderer) {
            _Renderer.enabled = true;
        } else {
            // _Renderer may still be unset if this runs before Start, so it is fetched here.
            _Renderer = GetComponent<Renderer>();
            _Renderer.enabled = true;
        }

        if (_AmmoText != null) {
            _AmmoText.enabled = true;
        }
    }

    public void Deactivate() {
        _Active = false;

        if (_Renderer) {
            _Renderer.enabled = false;
        } else {
            _Renderer = GetComponent<Renderer>();
            _Renderer.enabled = false;
        }

        if (_AmmoText != null) {
            _AmmoText.enabled = false;
        }

        if (_MuzzleFlash && _MuzzleFlash.isPlaying) {
            _MuzzleFlash.Stop();
        }
    }

    void PlayAudio(AudioClip _AudClip) {
        if (_AudSource != null) {
            _AudSource.PlayOneShot(_AudClip);
        }
    }

    void AlarmEnemiesNearby(Enemy _ShotEnemy) {

        // The shot enemy is skipped, distance is measured from the gun's own position, and the
        // list is the one gathered at Start.
        for (int i = 0; i < _Enemies.Length; i++) {
            Enemy _Enemy = _Enemies[i];

            if (_Enemy != _ShotEnemy) {

                float _Dist = Vector3.Distance(_Enemy.transform.position, transform.position);

                if (_Dist <= 18) {
                    _Enemy.AttackPlayer();
                }
            }
        }
    }
}
