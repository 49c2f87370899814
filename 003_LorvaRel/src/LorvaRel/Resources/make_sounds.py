#!/usr/bin/env python3
"""Makes the app's sounds: RIFF PCM 16-bit mono 44,100 Hz, each with exactly a 44-byte header.

  Sound/Waves/{52..98}.wav      a plucked tone at the MIDI note's pitch (1 s)
  Sound/Overdrive/{52..98}.wav  the same tone driven hard and clipped
  Metronome/{Effect}{1,2,3}.wav a short click per effect of PageSource.EffectSource(): weak,
                                little strong, strong

Run it from this folder:  python3 make_sounds.py
"""
import math, os, struct

RATE = 44100
EFFECTS = {"Click": 2000.0, "Wood": 900.0, "Beep": 1500.0}   # name -> click pitch in Hz


def write(path, samples):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    data = b"".join(struct.pack("<h", max(-32767, min(32767, int(s * 32767)))) for s in samples)
    header = struct.pack("<4sI4s4sIHHIIHH4sI", b"RIFF", 36 + len(data), b"WAVE", b"fmt ", 16, 1, 1,
                         RATE, RATE * 2, 2, 16, b"data", len(data))
    with open(path, "wb") as f:
        f.write(header + data)


def pluck(midi, seconds=1.0):
    freq = 440.0 * 2 ** ((midi - 69) / 12)
    out = []
    for n in range(int(RATE * seconds)):
        t = n / RATE
        tone = sum(math.sin(2 * math.pi * freq * h * t) / h ** 1.5 for h in (1, 2, 3, 4))
        out.append(0.5 * tone * math.exp(-3.0 * t) * min(1.0, n / 40))
    return out


def click(freq, strength, seconds=0.05):
    return [strength * math.sin(2 * math.pi * freq * n / RATE) * math.exp(-60.0 * n / RATE)
            for n in range(int(RATE * seconds))]


for midi in range(52, 99):
    tone = pluck(midi)
    write(f"Sound/Waves/{midi}.wav", tone)
    write(f"Sound/Overdrive/{midi}.wav", [max(-0.6, min(0.6, math.tanh(4 * s))) for s in tone])

for name, freq in EFFECTS.items():
    for level, strength in ((1, 0.35), (2, 0.6), (3, 0.95)):
        write(f"Metronome/{name}{level}.wav", click(freq * (1 + 0.25 * (level - 1)), strength))
