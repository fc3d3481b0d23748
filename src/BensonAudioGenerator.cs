/*
 * Synthesizes a voice and a noise bed inside Unity's audio filter callback. Start sets the pitch
 * and envelope parameters. OnAudioFilterRead runs on the audio thread. It mixes in white noise
 * whose level follows the flight-state flags and the KeyboardControl camera speed, then plays
 * bensonText one letter at a time through GetBensonWave. Each letter's pitch comes from its
 * character code, and its waveform is the stepped castleFunc shape, wrapped by mod into one
 * period. time, bensonLetterCounter and bensonTextLast keep their values between buffers, so one
 * letter can span several callbacks.
 */
using UnityEngine;

public class BensonAudioGenerator : MonoBehaviour
{
    private int time;
    private int sampleRate = 48000;

	public string bensonText = "";
	private string bensonTextLast = "";
	/// <summary>
	/// Static, so every instance of this component shares one letter position.
	/// </summary>
	private static int bensonLetterCounter;
	public float bensonLetterTime = 0.02f;
    System.Random rand = new System.Random();
    public float frequency;
    public float baseFrequency;
    public float scaleFrequency;
    public float letterTime;
    public float attack;
    public float length;
    public float decay;
    public bool landingOnTarg;
    public bool startingFromTarg;
    public bool onThePlanet;

    void Start() {
        // At 48000 Hz and 0.02 s this gives 960 samples per letter.
        letterTime = sampleRate * bensonLetterTime;
        baseFrequency = 960f;
        scaleFrequency = 13f;
        attack = 0.2f;
        length = 0.3f;
        decay = 0.2f;
    }

    void OnAudioFilterRead(float[] data, int channels) {
        float volume = 0.2f;
        float volume2 = 0f;
        // Only the first flag that is true sets the noise level; if none is set, volume2 stays 0
        // and no noise is added.
        if (startingFromTarg) {
            volume2 = 0.05f;
        } else if (onThePlanet) {
            if (KeyboardControl.movement_type != 0) {
                float cameraSpeed = Mathf.Sqrt(Mathf.Pow(KeyboardControl.camera_speed,2) + Mathf.Pow(KeyboardControl.camera_side_speed,2) + Mathf.Pow(KeyboardControl.camera_up_speed,2));
                // Above 80 the slope drops from 0.0003 to 0.00005, so speed 80 gives 0.024 and
                // speed 280 gives 0.034.
                if (cameraSpeed > 80) {
                    volume2 = 0.024f + (cameraSpeed - 80f) * 0.00005f;
                } else {
                    volume2 = cameraSpeed * 0.0003f;
                }
                
            }
        } else if (landingOnTarg) {
            volume2 = 0.05f;
        }
        // The main thread may set a new text at any time, so this buffer plays the one read here.
        string text = bensonText;
        for (int n = 0; n < data.Length; n += channels) {
            for (int i = 0; i < channels; i++) {
                if (volume2 > 0) {
                    // Adds uniform noise in [-volume2, volume2] to what the buffer already holds,
                    // drawn afresh for each channel.
                    data[n + i] += (float)(rand.NextDouble() * 2 - 1) * volume2;
                }
				if (text.Length > 0) {
					// A text that differs from the last one restarts the voice at its first letter
					// and sample zero.
					if (!bensonTextLast.Equals (text)) {
						bensonTextLast = text;
                        time = 0;
						bensonLetterCounter = 0;
					}
					// Every channel of a frame gets the same voice sample, because time advances
					// only once per frame.
					char letter = text [bensonLetterCounter];
					data [n + i] += GetBensonWave (letter, time, (int)(sampleRate * bensonLetterTime), sampleRate, volume);
				}
            }
			if (text.Length > 0) {
				// With the default settings, each 960 frames move on to the next letter.
				time++;
				if (time >= sampleRate * bensonLetterTime) {
					time = 0;
					bensonLetterCounter++;
					// After the last letter the text is cleared, which silences the voice until a
					// new text is set; a text the main thread set meanwhile is kept.
					if (bensonLetterCounter >= text.Length) {
						System.Threading.Interlocked.CompareExchange(ref bensonText, "", text);
						text = "";
						bensonTextLast = "";
						bensonLetterCounter = 0;
					}
				}
			}

        }
    }

    /// <summary>
    /// Returns the sine at a sample index; for example, index 12 at 960 Hz and 48000 Hz is 0.24 of
    /// a cycle.
    /// </summary>
    float GetSinWave(int index, float frequency, int sampleRate) {
        return Mathf.Sin(2f * Mathf.PI * ((float)index / sampleRate) * frequency);
    }

    float GetBensonWave(char letter, int index, int sample_length, int sampleRate,float volume) {
		if (letter == ' ') {
			return 0f;
		}
		// 'A' maps to 0, so it sounds at baseFrequency, 960 Hz, and each higher code is 13 Hz
		// lower: 'Z' is 635 Hz and lowercase 'a' (97) is 544 Hz.
		int letter_int = letter - 65;
		float min_frequency = baseFrequency - (letter_int * scaleFrequency);
		// pos is the fraction of the current cycle; for example, 960 Hz at index 75 is 1.5 cycles,
		// which gives pos 0.5.
		float pos = mod(min_frequency * index / sampleRate,1);
        return bensonFunc(pos,letter) * volume;
    }

    /// <summary>
    /// Returns a remainder that takes the sign of n, so mod(-0.25, 1) is 0.75 where C#'s % gives
    /// -0.25.
    /// </summary>
    float mod(float a, float n) {
    float b = a % n;
        if ((b > 0 && n < 0) || (b < 0 && n > 0))
            b += n;
        return b;
    }

    float sinFunc(float pos) {
        return Mathf.Sin(pos * 2 * Mathf.PI);
    }

    float sawFunc(float pos) {
        return pos * 2 - 1;
    }

    float triangleFunc(float pos) {
        // Reaches 1 at pos 0.5 and -1 at pos 0 and 1.
        return 1 - Mathf.Abs(pos - 0.5f) * 4;
    }

	/// <summary>
	/// With the defaults, it rises from 0 to 1 over pos 0 to 0.2, holds until 0.5, falls to 0 at
	/// 0.7 and stays 0 after that.
	/// </summary>
	float squareFunc(float pos) {
		float height = 0;
		if (pos > attack+length+decay) {
			height = 0f;
		} else if (pos > attack+length) {
			height = ((attack+length+decay) - pos) * (1f / decay);
		} else if (pos > attack) {
			height = 1f;
		} else {
			height = pos * (1f / attack);
		}
		return height;
	}

	/// <summary>
	/// With side 1/16, the wave climbs to 0.5 by 1/16 and to 1 by 5/16, drops back to 0.5 by 9/16,
	/// reaches 0 at 13/16 and stays silent for the rest of the period.
	/// </summary>
	float bensonFunc (float pos,char letter) {
		float side = 1f / 16f;
		float top = 3 * side;
		return castleFunc (pos, side * 8, 1f, side, top, top);
    }

	/// <summary>
	/// Checks run from the last segment back to the first. The seven segments in order are: ramp
	/// up, flat level1, ramp up, flat level2, ramp down, flat level1, ramp down to 0.
	/// </summary>
	float castleFunc(float pos, float level1, float level2, float side, float top1, float top2) {
		float height = 0;
		float height1_per_step = level1;
		float height2_per_step = level2 - level1;
		
		if (pos > side+top1+side+top2+side+top1+side) {
			height = 0f;
		} else if (pos > side+top1+side+top2+side+top1) {
			height = level1 - height1_per_step * (pos - (side+top1+side+top2+side+top1)) / side;
		} else if (pos > side+top1+side+top2+side) {
			height = level1;
		} else if (pos > side+top1+side+top2) {
			height = level2 - height2_per_step * (pos - (side+top1+side+top2)) / side;
		} else if (pos > side+top1+side) {
			height = level2;
		} else if (pos > side+top1) {
			height = level1 + height2_per_step * (pos - (side+top1)) / side;
		} else if (pos > side) {
			height = level1;
		} else {
			height = height1_per_step * pos/side;
		}
		return height;
	}

}
