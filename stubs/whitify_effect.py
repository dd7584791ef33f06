#!/usr/bin/env python3
"""Stand-in for the effect compiler: writes effects/whitify.xnb for MonoGame DesktopGL.

MGCB cannot compile src/Content's HLSL effects on Linux (its effect compiler needs Wine and
Windows' D3DCompiler), so the build runs this script instead. It writes the xnb of an Effect
whose MGFX blob carries a GLSL pixel shader, and no vertex shader, so that SpriteBatch keeps
its own. The shader draws a sprite as a white silhouette (the hit flash that DrawUtils.StartEffect
begins): for the game's premultiplied textures every channel is the texel's alpha times the
tint's alpha.

Usage: whitify_effect.py OUTPUT.xnb
"""
import os
import struct
import sys
import zlib

PIXEL_SHADER = """#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	float alpha = texture2D(ps_s0, vTexCoord0.xy).a * vFrontColor.a;
	gl_FragColor = vec4(alpha, alpha, alpha, alpha);
}
"""


def byte(value):
    return struct.pack('<B', value)


def int32(value):
    return struct.pack('<i', value)


def size7(value):
    """A length or count as .NET's BinaryWriter writes it: 7 bits a byte, low bits first."""
    out = b''
    while value >= 0x80:
        out += byte((value & 0x7f) | 0x80)
        value >>= 7
    return out + byte(value)


def string(text):
    data = text.encode('utf-8')
    return size7(len(data)) + data


def mgfx():
    glsl = PIXEL_SHADER.encode('utf-8')
    blob = b'MGFX' + byte(10) + byte(0)          # version 10, OpenGL profile
    blob += int32(zlib.crc32(glsl) & 0x7fffffff)  # effect key, unique to this shader
    blob += int32(0)                              # constant buffers
    blob += int32(1)                              # shaders
    blob += byte(0) + int32(len(glsl)) + glsl     # a pixel shader and its GLSL
    blob += byte(1)                               # samplers: 2D, texture slot 0, sampler slot 0,
    blob += byte(0) + byte(0) + byte(0) + byte(0) + string('ps_s0') + byte(0)  # no state, parameter 0
    blob += byte(0)                               # constant buffer indices
    blob += byte(0)                               # attributes (none for a pixel shader)
    blob += int32(1)                              # parameters: the Texture2D object
    blob += byte(3) + byte(7) + string('Texture') + string('') + int32(0)
    blob += byte(0) + byte(0) + int32(0) + int32(0)  # rows, columns, elements, members
    blob += int32(1)                              # techniques
    blob += string('Whitify') + int32(0) + int32(1)  # no annotations, one pass
    blob += string('P0') + int32(0) + int32(-1) + int32(0)  # no vertex shader, pixel shader 0
    blob += byte(0) + byte(0) + byte(0)           # no blend, depth or raster state
    return blob + b'MGFX'


def xnb():
    blob = mgfx()
    body = size7(1) + string('Microsoft.Xna.Framework.Content.EffectReader') + int32(0)
    body += size7(0) + size7(1) + int32(len(blob)) + blob
    header_size = 3 + 1 + 1 + 1 + 4
    return b'XNB' + b'd' + byte(5) + byte(0) + int32(header_size + len(body)) + body


def main():
    if len(sys.argv) != 2:
        sys.exit(__doc__)
    path = sys.argv[1]
    os.makedirs(os.path.dirname(os.path.abspath(path)), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(xnb())


if __name__ == '__main__':
    main()
