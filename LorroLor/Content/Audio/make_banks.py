#!/usr/bin/env python3
"""Writes the placeholder XACT sets beside this file: per set one engine file (.xgs) with the public
cue-instance variable "Volume", one wave bank (.xwb) holding a short silent wave, and one sound bank
(.xsb) with every cue the game plays, each cue playing that wave. The layout is the one MonoGame's
AudioEngine, WaveBank and SoundBank read. Music cues loop.

Run it again after changing a cue list:  python3 make_banks.py
"""
import os
import struct

LOOPED = {'music', 'Music', 'credits', 'bopmusic2', 'rain', 'Intro', 'Battle'}

# (engine file, wave bank file and name, sound bank file, cues)
SETS = [
    ('Sound', 'Wave Bank', 'Sound Bank', ['music', 'select', 'credits']),
    ('Bop', 'Bop', 'Bop', ['music', 'bopmusic2', 'start', 'select', 'win', 'bop', 'jelly', 'maskmagic',
                           'stomp', 'invisible', 'fabricamagic', 'teleport']),
    ('HighHopes', 'HighHopes', 'HighHopes', ['music', 'rain', 'thunder', 'faceSlap', 'thump', 'throw', 'jump',
                                             'aah']),
    ('JurassicBar', 'JurassicBar', 'JurassicBar',
     ['Intro', 'Battle', 'GameOver'] + [cue % dino for dino in ('TRex', 'Raptor', 'Brachiosaurus', 'Ankylosaurus')
                                        for cue in ('DPain%s', 'DAttack%s1', 'DAttack%s2', 'DDeath%s')]),
    ('TriangleMan', 'TriangleMan', 'TriangleMan', ['Music', 'jump', 'coin', 'switch', 'win', 'death']),
    ('CaveIn', 'CaveIn', 'CaveIn', ['music', 'menu1', 'menu2', 'crack', 'crash', 'sand', 'poot', 'fall', 'squish',
                                    'jump', 'land', 'spikes', 'victory', 'aura']),
]

RATE = 22050
SILENCE = bytes(RATE * 2)  # 1 s of 16-bit mono silence
ZERO_DB = 0xB4                    # XACT's volume byte for 0 dB


def engine():
    names = b'Global\0'
    var_names = b'Volume\0'
    header = 77
    cats = header
    cat = struct.pack('<BHHBHBB', 0xFF, 0, 0, 0, 0, ZERO_DB, 0x02)
    variables = cats + len(cat)
    var = struct.pack('<Bfff', 0x05, 1.0, 0.0, 1.0)  # public, per cue instance
    cat_names = variables + len(var)
    var_names_at = cat_names + len(names)
    head = b'XGSF' + struct.pack('<HHHIIB', 46, 42, 0, 0, 0, 1)
    head += struct.pack('<HHHHHHH', 1, 1, 0, 0, 0, 0, 0)
    head += struct.pack('<II', cats, variables)
    head += struct.pack('<IIII', 0, 0, 0, 0)
    head += struct.pack('<IIIII', cat_names, var_names_at, 0, 0, 0)
    assert len(head) == header
    return head + cat + var + names + var_names


def wave_bank(name):
    header = 52
    data = header
    bank = struct.pack('<ii', 0, 1) + name.encode().ljust(64, b'\0') + struct.pack('<iii', 24, 0, 4)
    meta = data + len(bank)
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)  # PCM, mono, 16-bit, block align 2
    entry = struct.pack('<iIiiii', 0, fmt, 0, len(SILENCE), 0, 0)
    waves = meta + len(entry)
    segments = [(data, len(bank)), (meta, len(entry)), (0, 0), (0, 0), (waves, len(SILENCE))]
    head = b'WBND' + struct.pack('<ii', 46, 44) + b''.join(struct.pack('<ii', *s) for s in segments)
    return head + bank + entry + SILENCE


def sound_bank(wave_name, cues):
    header = 74
    bank_names = header
    names_blob = b''.join(c.encode() + b'\0' for c in cues)
    cue_names = bank_names + 64
    simple = cue_names + len(names_blob)
    sounds = simple + 5 * len(cues)
    cue_table = b''
    body = b''
    for c in cues:
        at = sounds + len(body)
        cue_table += struct.pack('<BI', 0, at)
        if c in LOOPED:
            # A complex sound: one clip whose play-wave event loops forever (loop count 255).
            clip = at + 10 + 9
            body += struct.pack('<BHBhBHB', 0x01, 0, ZERO_DB, 0, 0, 0, 1)
            body += struct.pack('<BIHH', ZERO_DB, clip, 0, 0)
            body += struct.pack('<BIH', 1, 1, 0) + struct.pack('<BBHBBHH', 0, 0, 0, 0, 255, 0, 0)
        else:
            body += struct.pack('<BHBhBHHB', 0, 0, ZERO_DB, 0, 0, 0, 0, 0)
    head = b'SDBK' + struct.pack('<HHHIIB', 46, 43, 0, 0, 0, 1)
    head += struct.pack('<HHHHBHHH', len(cues), 0, 0, len(cues), 1, len(cues), len(names_blob), 0)
    head += struct.pack('<10I', simple, 0, cue_names, 0, 0, 0, bank_names, 0, 0, sounds)
    assert len(head) == header
    return head + wave_name.encode().ljust(64, b'\0') + names_blob + cue_table + body


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    for eng, wave, sound, cues in SETS:
        for file, data in ((eng + '.xgs', engine()), (wave + '.xwb', wave_bank(wave)),
                           (sound + '.xsb', sound_bank(wave, cues))):
            with open(os.path.join(here, file), 'wb') as f:
                f.write(data)


if __name__ == '__main__':
    main()
